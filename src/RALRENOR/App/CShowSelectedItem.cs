/*
 * Shows one store tile for a single item, marked as the final purchase stage, with its buy button
 * optionally disabled or hidden. Update builds the tile once after each enable, and outside
 * callers can rebuild it at once for a chosen item.
 */
using UnityEngine;
using RALRENOR.Framework;
using UnityEngine.UI;
using System.Collections.Generic;

namespace RALRENOR.App {
	public class CShowSelectedItem : MonoBehaviour {
		public GameObject m_StoreItemPrefab;
		// working collections
		List<GameObject> m_WorkingList;
		public bool m_bAddedItemsToUI;
		public bool m_bDisableBuyButtonFunction;
		public bool m_bHideBuyButton;


		// Use this for initialization
		void Start () {
		}
		
		void OnEnable () {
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

		public void AddItemsToUI(CGameItem showThis = null)
		{
			// Any earlier tile is destroyed first, so repeated calls keep a single tile.
			if(m_WorkingList != null)
			{
				RemoveOldItems();
			}
			
			m_WorkingList = new List<GameObject>();
			
			// With no argument, as when called from Update, the tile shows the inventory's
			// selected item.
			CGameItem item = (showThis == null)? CInventory.instance.selectedItem:showThis;

			// Fill in the container
			RectTransform rectTransform = GetComponent<RectTransform>();	
			float temp_itemWidthLength = 224.0f;
			float itemStartX = rectTransform.rect.xMin + temp_itemWidthLength / 2.0f;

			// Make item icons
			GameObject o = Instantiate(m_StoreItemPrefab) as GameObject;
				
			if(o!=null){
					
				// add to list
				m_WorkingList.Add(o);
				// add to ui object controller
				CStoreItem cntrl = o.GetComponent<CStoreItem>();
				if(cntrl != null){
					cntrl.FinalPurchaseStage = true;
					if(cntrl.m_ButtonBuy != null){
						// Turning off only the Button component leaves the button visible but
						// unclickable.
						if(m_bDisableBuyButtonFunction){
							Button pButton = cntrl.m_ButtonBuy.GetComponent<Button>();
							pButton.enabled = false;
						}
						if(m_bHideBuyButton){
							cntrl.m_ButtonBuy.SetActive(false);
							// Clearing the reference makes the tile's later buy-button updates do
							// nothing, since they check for null, so the button stays hidden.
							cntrl.m_ButtonBuy = null;
						}
					}

					cntrl.m_ItemRef = item;
					o.transform.SetParent(transform);
					o.transform.localPosition = new Vector3(itemStartX,0,0);
					o.transform.localScale = Vector3.one;
					itemStartX += temp_itemWidthLength;
				}
			}
			// Mark pass for all good to avoid mad loop
			m_bAddedItemsToUI = true;
		}
		
		// Update is called once per frame
		void Update () {
			if(!m_bAddedItemsToUI){
				AddItemsToUI();
			}
			
		}
	}
}
