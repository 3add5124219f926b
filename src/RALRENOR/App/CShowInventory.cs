/*
 * Lists the inventory items of one sub-category as a horizontal row of store tiles. Enabling sets
 * the tab's title labels and marks the row for rebuilding. The next Update spawns one tile per
 * item, and disabling destroys them all.
 */
using UnityEngine;
using RALRENOR.Framework;
using UnityEngine.UI;
using System.Collections.Generic;

namespace RALRENOR.App {
	public class CShowInventory : MonoBehaviour {
		public GameObject m_StoreItemPrefab;
		// working collections
		List<GameObject> m_WorkingList;
		public CPropertyString m_StoreItemNameRef;
		public CPropertyString m_StoreItemNameSubTitleRef;
		public string m_TabPageTitle;
		public string m_TabPageSubTitle;
		public bool m_bAddedItemsToUI;
		public CInventory.eSubCategories m_Filter;

		// Use this for initialization
		void Start () {
		
		}
		
		void OnEnable () {
			m_bAddedItemsToUI = false;

			// Set labels
			if(m_StoreItemNameRef != null)
				m_StoreItemNameRef.Value = m_TabPageTitle;
			if(m_StoreItemNameSubTitleRef != null)
				m_StoreItemNameSubTitleRef.Value = m_TabPageSubTitle;
			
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
	
			// Fill in the container
			CGameItem[] items = CInventory.instance.GetIemCategory(m_Filter);
			RectTransform rectTransform = GetComponent<RectTransform>();	
			float temp_itemWidthLength = 224.0f;
			// Tiles are 224 units wide and run left to right from the left edge: with xMin -500
			// their centres fall at -388, -164, 60 and so on.
			float itemStartX = rectTransform.rect.xMin + temp_itemWidthLength / 2.0f;
			for(int i = 0 ; i < items.Length ; i++)
			{
				// Make item icons
				GameObject o = Instantiate(m_StoreItemPrefab) as GameObject;
				
				if(o!=null){
					
					// add to list
					m_WorkingList.Add(o);
					// add to ui object controller
					CStoreItem cntrl = o.GetComponent<CStoreItem>();
					if(cntrl != null){
					
						cntrl.m_ItemRef = items[i];
						// Parenting this way keeps the world transform, so the local position and
						// scale are overwritten afterwards to place the tile in the row.
						o.transform.SetParent(transform);
						o.transform.localPosition = new Vector3(itemStartX,0,0);
						o.transform.localScale = Vector3.one;
						// The slot advances only when a tile received its item, so a prefab
						// without CStoreItem leaves no gap in the row.
						itemStartX += temp_itemWidthLength;
					}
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
