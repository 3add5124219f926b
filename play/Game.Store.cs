// The start's set-up of the store: its items and the store screen.
using System.Collections.Generic;
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public static partial class Game
	{
		static readonly Dictionary<string, CGameItem> s_Items = new Dictionary<string, CGameItem>();

		public static CGameItem Item(string name) { return s_Items[name]; }

		/// <summary>The store screen under the menu root, closed until opened; three tabs set the tab property.</summary>
		static CStoreScreen BuildStore(Transform root)
		{
			GameObject panel = Path(root, "Panel_Store");
			panel.SetActive(false);
			CStoreScreen store = panel.AddComponent<CStoreScreen>();
			store.m_purchaseService = panel.AddComponent<MBIAPService>();
			store.m_CurrentTabProp = Prop<CPropertyInt>("StoreTab");
			store.m_Tabs = new Button[3];
			for (int i = 0; i < store.m_Tabs.Length; i++)
			{
				GameObject tab = Path(panel.transform, "Tabs/Tab" + (i + 1), typeof(Button));
				CPropertySetInt set = tab.AddComponent<CPropertySetInt>();
				set.m_RefProp = store.m_CurrentTabProp;
				set.m_Value = i;
				store.m_Tabs[i] = tab.GetComponent<Button>();
			}
			store.m_BrainCounterPanel = Path(root, "BrainCounterPanel");
			store.m_BrainCounter = Path(store.m_BrainCounterPanel.transform, "BrainCounter", typeof(Animator)).GetComponent<Animator>();
			Path(store.m_BrainCounter.transform, "PlusButton");
			store.m_BrainCounterPanel.SetActive(false);
			return store;
		}
	}
}
