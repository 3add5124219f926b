/*
 * Drives one item tile in the store and crafting screens. A spawner sets the item and display
 * mode, and Start dispatches on the mode. Each mode first resets every optional element through
 * SetDefaultDisplayState, then turns on its own parts: equip and upgrade for owned items, a price
 * and buy button or a level lock from ShowAcquireOption, or a tinted icon for a missing
 * ingredient. The public methods pass the item to a CStoreScreen found in the scene, and
 * BuyOrCraft completes the purchase itself when the tile sits inside a popup.
 */
using UnityEngine;
using UnityEngine.UI;
using RALRENOR.Framework;

namespace RALRENOR.App {
	public class CStoreItem : MonoBehaviour {
		/// <summary>
		/// Unity stores enum fields as integers, so reordering these entries changes the mode of
		/// tiles already set in the inspector or in prefabs.
		/// </summary>
		public enum eDisplayMode{
			STORE
			,CRAFT_ITEM
			,CRAFT_INGREDIENT
			,CRAFT_RECIPE_RESULT
			,STORE_CONSUMABLE
		}

		public CGameItem	m_ItemRef;
		public GameObject	m_ItemButton;
		/// <summary>
		/// Index 0 marks a real-money price, 1 game currency and 2 crafting; SetDefaultDisplayState
		/// reads all three, so the array needs at least three entries.
		/// </summary>
		public GameObject[]	m_CostMarkers;
		public GameObject 	m_CostContainer;
		public GameObject	m_XpMarker;
		public GameObject	m_ButtonBuy;
		public GameObject	m_Equip;
		public GameObject	m_Upgrade;
		public GameObject	m_Locked;
		public GameObject	m_NameLabel;
		public GameObject	m_CraftingContainer;
		public GameObject	m_IconNotification;
		public eDisplayMode	m_DisplayStyle;
		/// <summary>
		/// Tint applied to the icon of an ingredient the player lacks.
		/// </summary>
		public Color		m_CraftIconDisabledColor;

		// Use this for initialization
		void Start () {
			UpdateItemDisplayState();
		}

		void UpdateItemDisplayState()
		{
			switch(m_DisplayStyle){
				case eDisplayMode.STORE: StoreItemDisplayState(); break;
				case eDisplayMode.CRAFT_ITEM: CraftItemDisplay();break;
				case eDisplayMode.CRAFT_INGREDIENT: IngredientDisplayState();break;
				case eDisplayMode.CRAFT_RECIPE_RESULT: RecipeResultDisplayState();break;
				case eDisplayMode.STORE_CONSUMABLE: ConsumableItemDisplayState();break;
			}
		}

		void CraftItemDisplay()
		{
			SetDefaultDisplayState();
			if(m_CraftingContainer!=null)
				m_CraftingContainer.SetActive(true);

			// The notification shows only while the item is craftable.
			if(m_IconNotification!=null)
				m_IconNotification.SetActive(CInventory.instance.IsItCraftable(m_ItemRef));

			// In crafting mode the buy button is shown whether or not the item is craftable.
			if(m_ButtonBuy != null)
				ActivateObj(m_ButtonBuy,true);
		}
		
		void RecipeResultDisplayState()
		{
			SetDefaultDisplayState();
		}

		void IngredientDisplayState()
		{
			// Setup Display
			SetDefaultDisplayState();

			// Check to see if you have this thing
			bool bHaveThisIngredient = DoIhaveThisItem(m_ItemRef);

			if(m_ItemButton!=null)
			{
				SetObjIconColor(m_ItemButton, bHaveThisIngredient);
			}

			if(!bHaveThisIngredient)
				ShowAcquireOption();
		}

		bool DoIhaveThisItem(CGameItem pItemRef)
		{
			// Simple functionality to check to see if item exists
			// PlayerItem > 0 OR
			int playerItemAmount = CInventory.instance.GetItemAmount(pItemRef);
			// Any positive stack counts as owned; otherwise the check falls to the inventory
			// overload that also reports a crafting slot, and that slot value is discarded.
			if(playerItemAmount > 0)
				return true;

			
			// ... OR
			// It's being crafted right now -> Check $CraftingBlock
			int craftingSlot = 0; // not used for search
			return CInventory.instance.DoesPlayerOwnItem(m_ItemRef,out craftingSlot);
		}

		void SetObjIconColor(GameObject pObj, bool bAvailable)
		{
			// Unavailable items are tinted; available ones get the plain white icon back.
			if(pObj != null)
			{
				RawImage pImage = pObj.GetComponentInChildren<RawImage>();
				
				if(pImage!=null)
				{
					pImage.color = bAvailable ? Color.white : m_CraftIconDisabledColor;
				}
			}
		}
		
		void StoreItemDisplayState()
		{
			// Setup Display
			SetDefaultDisplayState();

			CInventory.CPlayerItem refPlayerItem;

			// Consumables go straight to the acquire option, so they stay purchasable however many
			// the player holds.
			if(m_ItemRef.m_bIsConsumable)
			{
				ShowAcquireOption();
			}
			else if(CInventory.instance.DoesPlayerOwnItem(m_ItemRef,out refPlayerItem))
			{
				// Owned items show equip and upgrade; the equip label reads REMOVE while the item
				// is equipped and EQUIP otherwise.
				if(refPlayerItem.m_bIsEquipped)
				{
					ActivateObj(m_Equip,true);
					ActivateObj(m_Upgrade,true);
					SetObjLabel(m_Equip,"REMOVE");
					// Show equiped option
				}
				else
				{
					ActivateObj(m_Equip,true);
					ActivateObj(m_Upgrade,true);
					SetObjLabel(m_Equip,"EQUIP");
					// Show equip option
				}
			}
			else
			{
				ShowAcquireOption();
			}
		}

		void ConsumableItemDisplayState()
		{
			SetDefaultDisplayState();
			ActivateObjLabel(m_ItemButton,true);
			// Non-consumables in this mode show only the default name and icon.
			if(m_ItemRef!= null && m_ItemRef.m_bIsConsumable){
				ShowAcquireOption();
			}
		}

		void ShowAcquireOption()
		{
			// Unlocked
			// Check: 
			// 	Do player have XP?
			int playerCurrentXP = CInventory.instance.GetPlayerXP();
			// An item unlocks once the player's XP reaches its m_XPLevel: with 1200 XP, a
			// level-1200 item shows its price, while a level-1500 item shows the lock and its
			// level requirement.
			if(playerCurrentXP >= m_ItemRef.m_XPLevel)
			{
				ActivateObj(m_ButtonBuy,true);

				if(m_ItemRef.m_Path == CGameItem.eAcquisition.SPEND_REAL_WORD_CURRENCY){
					CStoreScreen pStore = FindObjectOfType<CStoreScreen>();
					ActivateObj(m_CostMarkers[0] ,true);
					string pPriceStr = "$0.00";
					if(pStore != null){
						pPriceStr = pStore.m_purchaseService.GetProductPriceAsString(m_ItemRef.m_IAPItemID);
					}
					// A price of $0.00 is also the value kept when no store screen is found; it
					// falls back to m_Amount read as cents, so 199 shows as $1.99.
					if(pPriceStr == "$0.00") //Debug fix for device: Should be set in $CPurchaseSystemCore.cs/LoadAllProducts
						pPriceStr = string.Format("${0:N2}",m_ItemRef.m_Amount/100.0f);
					// Also set according amount
					SetObjLabel(m_CostContainer, pPriceStr);
				}
				else if(m_ItemRef.m_Path == CGameItem.eAcquisition.SPEND_GAME_CURRENCY){
					// Game-currency amounts get group separators and no decimals, for example
					// 12500 shows as 12,500 in an English culture.
					ActivateObj(m_CostMarkers[1] ,true);
					// Also set according amount
					SetObjLabel(m_CostContainer, string.Format("{0:N0}",m_ItemRef.m_Amount));
				}
				else if(m_ItemRef.m_Path == CGameItem.eAcquisition.USE_CRAFTING){
					ActivateObj(m_CostMarkers[2] ,true);
					// Also set according amount
					SetObjLabel(m_ButtonBuy, "CRAFT");
					SetObjLabel(m_CostContainer, string.Format("{0:N0}",m_ItemRef.m_Amount));
					ActivateObjLabel(m_ItemButton,false);
				}
				// Also set quantity units
				ActivateObjLabel(m_ItemButton,true);
				// Quantity label, for example x 3 for three units.
				SetObjLabel(m_ItemButton, "x "+m_ItemRef.m_Units );
			}
			else{
				ActivateObj (m_XpMarker,true);
				SetObjLabel (m_XpMarker,string.Format ("Lvl: {0:N0}", m_ItemRef.m_XPLevel));
				ActivateObj (m_Locked,true);
			}
		}

		void SetDefaultDisplayState()
		{
			// Every mode starts here, so elements turned on by an earlier refresh of the same
			// tile, such as the buy button or the lock, are hidden before the new state is drawn.
			ActivateObj(m_CostMarkers[0],	false);
			ActivateObj(m_CostMarkers[1],	false);
			ActivateObj(m_CostMarkers[2],	false);
			ActivateObj(m_XpMarker,	false);
			ActivateObj(m_ButtonBuy,false);
			ActivateObj(m_Equip,	false);
			ActivateObj(m_Upgrade,	false);
			ActivateObj(m_Locked,	false);

			// Safety nets
			if(m_ItemRef != null && m_ItemRef.m_IconArt != null){
				SetObjIcon(m_ItemButton, m_ItemRef.m_IconArt);
			}

			ActivateObjLabel(m_ItemButton, true);
			ActivateObj(m_NameLabel, true);
			if(m_ItemRef!=null){
				SetObjLabel(m_NameLabel, m_ItemRef.m_DisplayName);
			}
		}

		void SetObjIcon(GameObject pObj, Texture2D pIconArt)
		{
			if(pObj != null && pIconArt != null)
			{
				RawImage pTexture = pObj.GetComponentInChildren<RawImage>();
				if(pTexture != null)
				{
					pTexture.texture = pIconArt;
				}
			}
		}

		void ActivateObj(GameObject pObj, bool bActive)
		{
			if(pObj!=null){
				pObj.SetActive(bActive);
			}
		}
		
		void SetObjLabel(GameObject pObj, string txt)
		{
			if(pObj != null)
			{
				// Writes to the first active Text on the object or its children; if there is none,
				// the call changes nothing.
				Text pText = pObj.GetComponentInChildren<Text>();
				if(pText)
				{
					pText.text = txt;
				}
			}
		}

		void ActivateObjLabel(GameObject pObj, bool bActive)
		{
			if(pObj != null)
			{
				Text pText = pObj.GetComponentInChildren<Text>();
				if(pText)
				{
					pText.gameObject.SetActive(bActive);
				}
			}
		}
		
		void OnEnable () {
			// Refreshes on each enable so ownership and equip state changes since the last showing
			// are displayed; a fresh tile waits for Start, once the spawner has given it its item.
			if (m_ItemRef != null) UpdateItemDisplayState();
		}

		// Update is called once per frame
		void Update () {
		}

		/// <summary>
		/// Only logs whether the item would be crafted or bought, depending on whether it has a
		/// crafting path.
		/// </summary>
		public void BuySelectedItem(CGameItem pItemRef)
		{
			if(pItemRef != null)
			{
				if(pItemRef.m_CraftingPath != null){
					Debug.Log("CRAFT:"+ pItemRef.m_DisplayName);
				}
				else{
					Debug.Log ("BUY:"+ pItemRef.m_DisplayName);
				}
			}
		}

		public void Selected()
		{
			Debug.Log ("Selected:"+ m_ItemRef.m_DisplayName);
			// FindObjectOfType returns an active store screen if there is one; with none, the
			// selection is dropped.
			CStoreScreen pStore = FindObjectOfType<CStoreScreen>();
			if(pStore != null){
				pStore.SetSelectedItem(m_ItemRef);
			}
		}

		public bool FinalPurchaseStage{
			get;set;
		}

		/// <summary>
		/// Handles a confirmed purchase made inside a popup: it adds the item through the
		/// inventory, then closes the popup with the Enabled action.
		/// </summary>
		void PurchaseCompleted(CStoreScreen pStore)
		{
			CGameItem pItemRef = m_ItemRef;
			// This is where your item is added to your stash
			CInventory.instance.Purchase(pItemRef);

			// CLOSE POPUP AFTER PURCHASING
			CPopupDialogue pPopup= this.GetComponentInParent<CPopupDialogue>();
			if(pPopup != null)
				pPopup.PopupClose(CPopupDialogue.eCallbackAction.Enabled);
		}

		/// <summary>
		/// Closes the surrounding popup with the Disabled action, then opens the store's tab 2;
		/// pStore is dereferenced, so callers must pass a found store screen, as BuyOrCraft does.
		/// </summary>
		void PurchaseFailed(CStoreScreen pStore)
		{
			Debug.Log("Insufficient Funds");
			// Close Popup
			CPopupDialogue pPopup = this.GetComponentInParent<CPopupDialogue>();
			if(pPopup != null)
				pPopup.PopupClose(CPopupDialogue.eCallbackAction.Disabled);
			Debug.Log("Buy currency ;)"+pStore.gameObject.activeSelf);
			// Open IAP screen?
			pStore.OpenTab(2);
		}
		
		public void BuyOrCraft()
		{
			Debug.Log("BUY OR CRAFT");
			// Deal with store first
			GameObject pStore = this.gameObject.FindPath("Canvas_InGame/Panel_Store");
			if(pStore == null){
				pStore = this.gameObject.FindPath("LevelSelectMenu/Panel_Store");
			}

			CStoreScreen pStoreRef = (pStore != null) ? pStore.GetComponent<CStoreScreen>() : null;
			if(pStoreRef!=null){
				// Crafting items go to the store's craft flow. Other items, except
				// CURRENCY_PREMIER_01, are checked for affordability first. That currency type
				// goes to the confirm dialog without the check.
				if(m_ItemRef.m_Path == CGameItem.eAcquisition.USE_CRAFTING)
				{
					pStoreRef.CraftSelectedItem(m_ItemRef);
				}
				else if(m_ItemRef.m_Type != CGameItem.eItemType.CURRENCY_PREMIER_01)
				{
					if(CInventory.instance.IsItemAffordable(m_ItemRef))
					{
						// Outside a popup the store opens a confirmation dialog; a tile inside a
						// popup is that confirmation, so the purchase completes here.
						if(this.GetComponentInParent<CPopupDialogue>() == null)
						{
							// One dialog for now, this does not check where the player is
							pStoreRef.BuySelectedItem(m_ItemRef, CStoreScreen.eDialogPopup.CONFIRM_PURCHASE);
						}
						else
						{
							PurchaseCompleted(pStoreRef);
						}
					}
					else
					{
						PurchaseFailed(pStoreRef);					
					}
				}
				else
				{
					// Currency:
					// Will not prefer to have this in Store
					pStoreRef.BuySelectedItem(m_ItemRef, CStoreScreen.eDialogPopup.CONFIRM_PURCHASE);
				}
			}else{
				Debug.Log ("Couldn't find Store Screen!");
			}
		}

		/// <summary>
		/// Equip and Upgrade, like Selected, do nothing when no store screen is active.
		/// </summary>
		public void Equip()
		{
			Debug.Log ("Equip:"+ m_ItemRef.m_DisplayName);
			CStoreScreen pStore = FindObjectOfType<CStoreScreen>();
			if(pStore != null){
				pStore.EquipSelectedItem(m_ItemRef);
			}
		}
		
		public void Upgrade()
		{
			Debug.Log ("Upgrade:"+ m_ItemRef.m_DisplayName);
			CStoreScreen pStore = FindObjectOfType<CStoreScreen>();
			if(pStore != null){
				pStore.UpgradeSelectedItem(m_ItemRef);
			}
		}
	}
}
