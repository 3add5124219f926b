// The start's set-up of the store (J13) and crafting (J14): the items, the recipe, the store tiles, the dialogues,
// the store screen and the menu's ways in.
using System;
using System.Collections.Generic;
using System.Reflection;
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Play
{
	public static partial class Game
	{
		/// <summary>
		/// Keyed by item name. NewItem and MakeDirectory write here, and a later write under the
		/// same name replaces the earlier item.
		/// </summary>
		static readonly Dictionary<string, CGameItem> s_Items = new Dictionary<string, CGameItem>();

		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for a name never added.
		/// </summary>
		public static CGameItem Item(string name) { return s_Items[name]; }

		static partial void SetupStore()
		{
			// A launch starts with the scripts' static state fresh; tests launch many times in one process.
			const BindingFlags statics = BindingFlags.Static | BindingFlags.NonPublic;
			// GetField returns null for an unknown name, and the SetValue call would then throw.
			// These names must match private static fields on those types.
			typeof(MBIAPService).GetField("m_ralrenorIAPService", statics).SetValue(null, null);
			typeof(CStoreScreen).GetField("m_iapInited", statics).SetValue(null, false);

			using (Player.Suspend())
			{
				// Every dialogue and the store share these string properties.
				foreach (string id in new[] { "StoreItemName", "PopupHeader", "PopupBody01", "PopupBody02", "PopupBody03", "PopupButtonA" })
					NewProp<CPropertyString>(id);
				// BrainsPack counts into the existing PremiumCurrency property instead of a new
				// one of its own. Its amount is 499 and its units 500.
				CGameItem pack = NewItem("BrainsPack", CGameItem.eAcquisition.SPEND_REAL_WORD_CURRENCY, 499, 500, CGameItem.eItemType.CURRENCY_PREMIER_01, true, Prop<CPropertyInt>("PremiumCurrency"));
				pack.m_IAPItemID = "brains_500";
				CGameItem scrap = NewItem("Scrap", CGameItem.eAcquisition.SPEND_GAME_CURRENCY, 20, 1, CGameItem.eItemType.CURRENCY_CRAFTING, true);
				CGameItem stetson = NewItem("Stetson", CGameItem.eAcquisition.SPEND_GAME_CURRENCY, 300, 1, CGameItem.eItemType.WEARABLE_STETSON, false);
				// A material with no shader, named for the item, is set as the Stetson's avatar
				// material.
				stetson.m_AvatarMaterial = new Material((Shader)null) { name = "Stetson" };
				CGameItem arrows = NewItem("ExplosiveArrows", CGameItem.eAcquisition.USE_CRAFTING, 1, 1, CGameItem.eItemType.WEAPON_UPGRADE_ARROW_EXPLOSION, false);
				// The recipe takes one Scrap. Its result is the arrows item, which also holds the
				// recipe.
				arrows.m_CraftingPath = Player.CreateAsset<CCraftingPath>(p =>
				{
					p.name = "ExplosiveArrowsRecipe";
					p.m_Prerequisites = new[] { new CCraftItem { m_Item = scrap, m_Count = 1 } };
					p.m_Result = arrows;
				});

				// The lists are set on the Inventory prefab, so every copy of it carries the same
				// items.
				CInventory inv = Prefab("Inventory").GetComponent<CInventory>();
				inv.m_PremiumCurrency = new[] { pack };
				inv.m_CraftingCurrency = new[] { scrap };
				inv.m_WearablesInventory = new[] { stetson };
				inv.m_UpgradesInventory = new[] { arrows };
				inv.m_BoostersInventory = new[]
				{
					NewItem("KillAll", CGameItem.eAcquisition.SPEND_GAME_CURRENCY, 50, 1, CGameItem.eItemType.AMMO_GRENADES, true),
					NewItem("LaserSight", CGameItem.eAcquisition.SPEND_GAME_CURRENCY, 50, 1, CGameItem.eItemType.WEAPON_UPGRADE_ARROW_FREEZE, true),
					NewItem("ExtraAmmo", CGameItem.eAcquisition.SPEND_GAME_CURRENCY, 50, 1, CGameItem.eItemType.AMMO_ARROWS_REGULAR, true),
				};
				inv.m_InGameCurrencyProps = new[] { scrap.m_CurrencyRef };
				// The player owns the scrap counter from the first game on.
				inv.m_NewGameItems = new[] { new CInventory.CPlayerItem { m_ItemRef = scrap } };

				// The preview items give the tiles something to show before the spawner replaces
				// them.
				MakeTile("StoreItem", CStoreItem.eDisplayMode.STORE, stetson);
				MakeTile("CraftItem", CStoreItem.eDisplayMode.CRAFT_ITEM, arrows);
				MakeDialog("IAPDialog", CPopupDialogue.eButtonStyle.SINGLE);
				MakeDialog("NoInternetDialog", CPopupDialogue.eButtonStyle.NONE);
				// Both callbacks run after the common dialogue parts are built. Each gets the
				// dialogue object and its CPopupDialogue.
				MakeDialog("PurchaseDialog", CPopupDialogue.eButtonStyle.NONE, (go, popup) =>
					Obj("Item", go.transform, typeof(RectTransform)).AddComponent<CShowSelectedItem>().m_StoreItemPrefab = Prefab("StoreItem"));
				MakeDialog("CraftDialog", CPopupDialogue.eButtonStyle.NONE, (go, popup) =>
				{
					CShowCraftPlan plan = Obj("Plan", go.transform, typeof(RectTransform)).AddComponent<CShowCraftPlan>();
					plan.m_Popup = popup;
					plan.m_StoreItemPrefab = Prefab("StoreItem");
					// The craft plan has one element slot.
					plan.m_ElementPos = new[] { Obj("Slot", plan.transform).transform };
					Path<Button>(plan.transform, "Craft").onClick.AddPersistentListener(plan.CancelOrCraft);
				});
			}
		}

		static CGameItem NewItem(string name, CGameItem.eAcquisition path, int amount, int units, CGameItem.eItemType type, bool consumable, CPropertyInt counter = null)
		{
			// Without a counter, the item gets a new int property named after it, so Scrap counts
			// in a property called Scrap.
			counter = counter ?? NewProp<CPropertyInt>(name, true);
			// The new item is stored under its name in s_Items and also returned.
			return s_Items[name] = Player.CreateAsset<CGameItem>(i =>
			{
				// The asset name and the display name are the same string.
				i.name = i.m_DisplayName = name;
				i.m_WhyYouWantIt = "";
				i.m_Path = path;
				i.m_Amount = amount;
				i.m_Units = units;
				i.m_Type = type;
				i.m_bIsConsumable = consumable;
				i.m_CurrencyRef = counter;
			});
		}

		/// <summary>A store tile; its item is a preview that the spawner replaces.</summary>
		static void MakeTile(string name, CStoreItem.eDisplayMode mode, CGameItem preview)
		{
			MakePrefab(name, go =>
			{
				CStoreItem tile = go.AddComponent<CStoreItem>();
				tile.m_ItemRef = preview;
				tile.m_DisplayStyle = mode;
				// Disabled craft icons are tinted mid grey.
				tile.m_CraftIconDisabledColor = new Color(0.5f, 0.5f, 0.5f);
				tile.m_ItemButton = Path(go.transform, "Icon", typeof(Button), typeof(RawImage));
				tile.m_ItemButton.GetComponent<Button>().onClick.AddPersistentListener(tile.Selected);
				Path(tile.m_ItemButton.transform, "Units", typeof(Text));
				// The cost markers reach CStoreItem in this order: Money, Brains, Parts.
				tile.m_CostMarkers = new[] { Path(go.transform, "Money"), Path(go.transform, "Brains"), Path(go.transform, "Parts") };
				tile.m_CostContainer = Path(go.transform, "Cost", typeof(Text));
				tile.m_XpMarker = Path(go.transform, "Level", typeof(Text));
				tile.m_Locked = Path(go.transform, "Locked");
				tile.m_NameLabel = Path(go.transform, "Name", typeof(Text));
				// Each tile button gets a Label child and a persistent listener on the matching
				// tile method.
				tile.m_ButtonBuy = TileButton(go, "Buy", tile.BuyOrCraft);
				tile.m_Equip = TileButton(go, "Equip", tile.Equip);
				tile.m_Upgrade = TileButton(go, "Upgrade", tile.Upgrade);
				tile.m_IconNotification = Path(go.transform, "Notification");
				tile.m_CraftingContainer = Path(go.transform, "Crafting");
				Path(tile.m_CraftingContainer.transform, "Part", typeof(RawImage), typeof(CUICraftItem));
				// The crafting part list starts hidden.
				tile.m_CraftingContainer.SetActive(false);
			});
		}

		static GameObject TileButton(GameObject tile, string name, UnityAction call)
		{
			GameObject button = Path(tile.transform, name, typeof(Button));
			Path(button.transform, "Label", typeof(Text));
			button.GetComponent<Button>().onClick.AddPersistentListener(call);
			return button;
		}

		/// <summary>A dialogue: buttons A to C on their anchors and a close button; the store fills its texts.</summary>
		static void MakeDialog(string name, CPopupDialogue.eButtonStyle buttons, Action<GameObject, CPopupDialogue> build = null)
		{
			MakePrefab(name, go =>
			{
				CPopupDialogue popup = go.AddComponent<CPopupDialogue>();
				popup.m_HeaderProp = Prop<CPropertyString>("PopupHeader");
				popup.m_BodyProp01 = Prop<CPropertyString>("PopupBody01");
				popup.m_BodyProp02 = Prop<CPropertyString>("PopupBody02");
				popup.m_BodyProp03 = Prop<CPropertyString>("PopupBody03");
				popup.m_ButtonAProp = Prop<CPropertyString>("PopupButtonA");
				popup.m_Buttons = buttons;
				popup.m_bHasCloseIcon = true;
				// Listener and anchor share an index. For i = 1 the code finds ButtonB, wires it
				// to PopupButtonB and stores it at m_ButtonPositions[1].
				UnityAction[] calls = { popup.PopupButtonA, popup.PopupButtonB, popup.PopupButtonC };
				popup.m_ButtonPositions = new Transform[calls.Length];
				for (int i = 0; i < calls.Length; i++)
				{
					// 'A' + i gives the letters A, B and C for i from 0 to 2.
					Button button = Path<Button>(go.transform, "Button" + (char)('A' + i));
					button.onClick.AddPersistentListener(calls[i]);
					popup.m_ButtonPositions[i] = button.transform;
				}
				Path<Button>(go.transform, "Button_CLOSE").onClick.AddPersistentListener(popup.PopupClose);
				// The optional build step runs last, so it can use the popup that is already
				// wired.
				if (build != null) build(go, popup);
			});
		}

		/// <summary>The store screen under the menu root, closed until opened: three tabs, each showing its page of
		/// tiles (wearables and craftable upgrades; power-ups and materials; brains), the brain counter and the dialogues.</summary>
		static CStoreScreen BuildStore(Transform root)
		{
			GameObject panel = Path(root, "Panel_Store");
			// The panel starts closed. OpenTab on the counter's plus button or the store button
			// opens it.
			panel.SetActive(false);
			CStoreScreen store = panel.AddComponent<CStoreScreen>();
			panel.AddComponent<CInternetConnectionTester>();
			// The billing service is kept across scenes, so it sits on an object of its own.
			store.m_purchaseService = Obj("IAPService").AddComponent<MBIAPService>();
			store.m_CurrentTabProp = Prop<CPropertyInt>("StoreTab");
			store.m_PropItemName = Prop<CPropertyString>("StoreItemName");
			store.m_PopupSceneParent = root;
			store.m_IAPSimulationPopupPrefab = Prefab("IAPDialog");
			store.m_NoInternetPopupPrefab = Prefab("NoInternetDialog");
			store.m_PurchaseDialogPopupPrefab = Prefab("PurchaseDialog");
			store.m_CraftDialogPopupPrefab = Prefab("CraftDialog");
			store.m_StoreAvatar = Path(panel.transform, "Avatar");
			Path(store.m_StoreAvatar.transform, "Body", typeof(SkinnedMeshRenderer));
			// A material with no shader, named Default, is set as the store's default material.
			store.m_DefaultMaterial = new Material((Shader)null) { name = "Default" };

			GameObject[] pages = new GameObject[3];
			for (int i = 0; i < pages.Length; i++) pages[i] = Path(panel.transform, "Page" + i);
			// Page 0 holds wearables and upgrades. Upgrades use the CraftItem tile and the other
			// rows use StoreItem.
			Row(pages[0], "Wearables", CInventory.eSubCategories.WEARABLES, "StoreItem");
			Row(pages[0], "Upgrades", CInventory.eSubCategories.UPGRADES, "CraftItem");
			Row(pages[1], "PowerUps", CInventory.eSubCategories.BOOSTERS, "StoreItem");
			Row(pages[1], "Materials", CInventory.eSubCategories.MATERIALS, "StoreItem");
			Row(pages[2], "Brains", CInventory.eSubCategories.PREMIUM_CURRENCY, "StoreItem");

			store.m_Tabs = new Button[3];
			for (int i = 0; i < store.m_Tabs.Length; i++)
			{
				// Each pass needs its own copy. The lambda below would otherwise capture the
				// loop's single i, and every tab would call TabSelected(3).
				int index = i;
				GameObject tab = Path(panel.transform, "Tabs/Tab" + (i + 1), typeof(Button));
				CPropertySetInt set = tab.AddComponent<CPropertySetInt>();
				set.m_RefProp = store.m_CurrentTabProp;
				set.m_Value = i;
				store.m_Tabs[i] = tab.GetComponent<Button>();
				// A click first sets the tab property to i, then calls TabSelected with the same
				// index.
				store.m_Tabs[i].onClick.AddPersistentListener(set.UpdatePropertySet);
				store.m_Tabs[i].onClick.AddPersistentListener(() => store.TabSelected(index));
				// The menu root is always awake, so the pages follow the tab property from the first opening on.
				CPropertyIntToggleObjectsSubscriber page = root.gameObject.AddComponent<CPropertyIntToggleObjectsSubscriber>();
				page.m_RefProperty = store.m_CurrentTabProp;
				page.m_Value = i;
				page.m_OnObjectSet = new[] { pages[i] };
				// The other two pages go in the off set, so for i = 1 that is pages 0 and 2.
				page.m_OffObjectSet = Array.FindAll(pages, p => p != pages[index]);
				// Only page 0 starts visible.
				pages[i].SetActive(i == 0);
			}
			// The first tab's Craftable icon watches upgrades.
			Path(store.m_Tabs[0].transform, "Craftable").AddComponent<CShowIconIfItemsCraftable>().m_Filter = CInventory.eSubCategories.UPGRADES;
			Path<Button>(panel.transform, "Close").onClick.AddPersistentListener(() => panel.SetActive(false));

			store.m_BrainCounterPanel = Path(root, "BrainCounterPanel");
			store.m_BrainCounter = Path(store.m_BrainCounterPanel.transform, "BrainCounter", typeof(Animator)).GetComponent<Animator>();
			// The plus button opens tab 2, the brains page.
			Path<Button>(store.m_BrainCounter.transform, "PlusButton").onClick.AddPersistentListener(() => store.OpenTab(2));
			store.m_BrainCounterPanel.SetActive(false);
			CPremiumCurrencyDisplayer brains = root.gameObject.AddComponent<CPremiumCurrencyDisplayer>();
			brains.m_RefProp = Prop<CPropertyInt>("PremiumCurrency");
			brains.m_pStoreScreen = store;
			// The store button on the root opens tab 0.
			Path<Button>(root, "StoreButton").onClick.AddPersistentListener(() => store.OpenTab(0));
			return store;
		}

		static void Row(GameObject page, string name, CInventory.eSubCategories filter, string tile)
		{
			// Each row shows the inventory items in its category, using the tile prefab with the
			// given name.
			CShowInventory row = Obj(name, page.transform, typeof(RectTransform)).AddComponent<CShowInventory>();
			row.m_Filter = filter;
			row.m_StoreItemPrefab = Prefab(tile);
		}
	}
}
