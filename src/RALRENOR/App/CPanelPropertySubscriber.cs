/*
 * Shows or hides m_Panel whenever the bool property m_RefProperty reports a value, after
 * subscribing once in Start. With a positive delay a coroutine applies the value after that many
 * seconds; otherwise it applies at once.
 */
using UnityEngine;
using System.Collections;

using RALRENOR.Framework;

namespace RALRENOR.App
{
	public class CPanelPropertySubscriber : MonoBehaviour
	{
		public CPropertyBool m_RefProperty;

		public GameObject m_Panel;
		
		public float m_DelayBeforePanelPopup = 0.0f;


		// Use this for initialization
		void Start()
		{
			if (m_RefProperty != null)
			{
				m_RefProperty.Subscribe(PanelSwitch);
			}
		}
		
		private void PanelSwitch(CProperty<bool> pProp)
		{
			if (m_Panel != null)
			{
				if (m_DelayBeforePanelPopup > 0.0f)
				{
					// Started by name so OnDestroy can stop it by the same string.
					StartCoroutine("DelayedPanelPopup",pProp.Value);
				}
				else
				{
					m_Panel.SetActive(pProp.Value);
				}
			}
		}

		void OnDestroy()
		{
			StopCoroutine("DelayedPanelPopup");
		}
		
		private IEnumerator DelayedPanelPopup(bool bVal)
		{
			yield return new WaitForSeconds(m_DelayBeforePanelPopup);
			m_Panel.SetActive(bVal);
		}
	}

}
