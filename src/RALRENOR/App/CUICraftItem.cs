/*
 * Shows one prerequisite icon of a store item's crafting path, chosen by m_Index, and refreshes
 * its texture and tint every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using RALRENOR.Framework;

namespace RALRENOR.App
{
	public class CUICraftItem : MonoBehaviour
	{
		public CStoreItem m_StoreItemRef;
		public int m_Index;

		RawImage m_pRawImage = null;

		// Use this for initialization
		void Start ()
		{
			m_StoreItemRef = GetComponentInParent<CStoreItem>();
			m_pRawImage = GetComponent<RawImage>();

			UpdateDisplayState();
		}

		void UpdateDisplayState()
		{
			CCraftingPath path = m_StoreItemRef.m_ItemRef.m_CraftingPath;

			int maxPrereqs = path.m_Prerequisites.Length;
			// Slots past the last prerequisite hide themselves; with two prerequisites, index 2
			// and above are disabled, and their Update stops running.
			if (m_Index >= maxPrereqs)
			{
				this.gameObject.SetActive(false);
				return;
			}

			// White when the player holds at least one of that prerequisite, otherwise the store
			// item's disabled tint.
			if (m_pRawImage != null && path.m_Prerequisites[m_Index].m_Item.m_CurrencyRef.Value > 0)
				m_pRawImage.color = Color.white;
			else
			if (m_pRawImage != null)
				m_pRawImage.color = m_StoreItemRef.m_CraftIconDisabledColor;

			// Change the display texture according the what the prerequisite item is for THIS index.
			if (m_pRawImage != null)
				m_pRawImage.texture = path.m_Prerequisites[m_Index].m_Item.m_CraftIconArt;
		}

		// Update is called once per frame
		void Update ()
		{
			UpdateDisplayState();
		}
	}
}
