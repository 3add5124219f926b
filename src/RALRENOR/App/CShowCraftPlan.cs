/*
 * Fills a crafting popup with a recipe. The item to craft goes near the right edge, and each
 * prerequisite gets an ingredient tile at the matching m_ElementPos anchor. Building waits for the
 * first Update after each enable, and disabling destroys the spawned tiles. The popup's first
 * button reads LET'S DO IT! or CANCEL depending on whether the crafting path is currently
 * possible. CancelOrCraft crafts only in the first case and then closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using RALRENOR.Framework;

namespace RALRENOR.App {
	public class CShowCraftPlan : MonoBehaviour {
		public CGameItem m_ItemRef;
		public GameObject m_StoreItemPrefab;
		// working collections
		List<GameObject> m_WorkingList;
		public CPopupDialogue m_Popup;
		public bool m_bAddedItemsToUI;
		public Transform[] m_ElementPos;
		bool m_bCanCookThisUp;

		// Use this for initialization
		void OnEnable () {
			// Reset on each enable so the next Update rebuilds the tiles against the current
			// inventory.
			m_bAddedItemsToUI = false;
		}
		
		void OnDisable()
		{
			RemoveOldItems();
		}
		
		void RemoveOldItems()
		{
			if(m_WorkingList != null)
			{
				// Remove old items
				
				foreach(GameObject child in m_WorkingList)
				{
					Destroy(child);
				}
				
				m_WorkingList.Clear();
				m_WorkingList = null;
			}
			
		}
		
		void AddItemsToUI()
		{
			if(m_WorkingList != null)
			{
				RemoveOldItems();
			}

			m_WorkingList = new List<GameObject>();

			// Add to Actual Item images
			MakeItemPrefab(m_ItemRef);

			// Cached for CancelOrCraft, so the craft decision uses the state from when the popup
			// was built.
			m_bCanCookThisUp = m_ItemRef.m_CraftingPath.IsPossible();
			if(m_bCanCookThisUp)Debug.Log("This Crafting is Possible");
			else      Debug.Log("Missing Crafting Components");

			if(m_Popup != null)
			{
				if(m_bCanCookThisUp)
					m_Popup.m_ButtonAProp.Value = "LET'S DO IT!";
				else
					m_Popup.m_ButtonAProp.Value = "CANCEL";
			}
			
			// Fill in the container
			CCraftItem[] items = m_ItemRef.m_CraftingPath.m_Prerequisites;
			for(int i = 0 ; i < items.Length ; i++)
			{
				CGameItem pItemRef = items[i].m_Item;

				// Make item icons
				GameObject o = Instantiate(m_StoreItemPrefab) as GameObject;
				
				if(o!=null){
					
					// add to list
					m_WorkingList.Add(o);
					// add to ui object controller
					CStoreItem cntrl = o.GetComponent<CStoreItem>();
					if(cntrl != null){
						
						cntrl.m_ItemRef = pItemRef;
						cntrl.m_DisplayStyle = CStoreItem.eDisplayMode.CRAFT_INGREDIENT;
						o.transform.SetParent(transform, false);
						// Anchors are indexed by prerequisite position, so m_ElementPos needs at
						// least as many entries as m_Prerequisites.
						o.transform.localPosition = m_ElementPos[i].localPosition;
					}
				}
			}

			// Mark pass for all good to avoid mad loop
			m_bAddedItemsToUI = true;
		}

		void MakeItemPrefab(CGameItem pItemRef)
		{
			// Make item icons
			GameObject o = Instantiate(m_StoreItemPrefab) as GameObject;
			RectTransform rectTransform = GetComponent<RectTransform>();	
			float temp_itemWidthLength = 224.0f;
			// Centres the result tile half a tile width in from the right edge: with xMax 400 it
			// sits at x 288.
			float itemStartX = rectTransform.rect.xMax - temp_itemWidthLength / 2.0f;
			if(o!=null){
				// add to list
				m_WorkingList.Add(o);
				// add to ui object controller
				CStoreItem cntrl = o.GetComponent<CStoreItem>();
				if(cntrl != null){
					
					cntrl.m_ItemRef = pItemRef;
					cntrl.m_DisplayStyle = CStoreItem.eDisplayMode.CRAFT_RECIPE_RESULT;
					o.transform.SetParent(transform, false);
					o.transform.localPosition = new Vector3(itemStartX,0,0);
				}
			}
		}
		
		// Update is called once per frame
		void Update () {
			if(!m_bAddedItemsToUI){
				AddItemsToUI();
			}
			
		}

		public void CancelOrCraft()
		{
			if(m_bCanCookThisUp){
				CInventory.instance.CraftThisItem(m_ItemRef);
			}
			m_Popup.PopupClose(CPopupDialogue.eCallbackAction.Disabled);
		}
	}
}
