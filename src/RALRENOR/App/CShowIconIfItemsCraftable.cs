using UnityEngine;
using RALRENOR.Framework;
using UnityEngine.UI;

namespace RALRENOR.App {
	/// <summary>
	/// Shows this object only while at least one item in m_Filter can be crafted.
	/// </summary>
	public class CShowIconIfItemsCraftable : MonoBehaviour {
		public CInventory.eSubCategories m_Filter;


		// Use this for initialization
		void Start () {
		
		}
		
		void OnEnable () {
			
		}

		void OnDisable()
		{
			
		}

		void ShowUIElement()
		{	
			CGameItem[] items = CInventory.instance.GetIemCategory(m_Filter);
			bool bAnyCraftable = false;
			for(int i = 0 ; i < items.Length ; i++)
			{
				if(CInventory.instance.IsItCraftable(items[i])){
					bAnyCraftable = true;
					break;
				}
			}

			// Display if any item is craftable.
			if(bAnyCraftable){
				// Hidden by scaling to zero instead of deactivating, since a deactivated object
				// would stop its own Update and never reappear.
				gameObject.transform.localScale = Vector3.one;
			}
			else{
				gameObject.transform.localScale = Vector3.zero;
			}

		}

		// Update is called once per frame
		void Update () {
			// Re-checked every frame so the icon follows inventory changes without events.
			ShowUIElement();
		}
	}
}
