/*
 * Runs the in-game store UI: it switches tabs, shows the brain counter and builds popup dialogs
 * for crafting, buying with in-game currency and real-money purchases. Every popup is created by
 * PopupDialog, which instantiates a prefab under m_PopupSceneParent and hooks DialogWasClosed. The
 * craft and buy methods then configure the popup and subscribe ConfirmCrafting or ConfirmPurchase
 * on button 0, with the item as payload. Real-money items first pass a Play Games sign-in check
 * and a connection check through CInternetConnectionTester. OnEnable reopens the current tab and
 * starts the IAP service once per session. OnDisable notifies m_OnClose and hides the counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using RALRENOR.Framework;

namespace RALRENOR.App
{
	public class CStoreScreen : MonoBehaviour
	{
		/// <summary>
		/// Passed unchanged to MBIAPService.InitService as the key argument the first time InitIAP
		/// runs.
		/// </summary>
		public string m_AndroidIAPKey = "YOUR_ANDROID_IAP_PUBLIC_KEY";

		/// <summary>
		/// May be left empty in the Inspector; InitIAP then falls back to FindObjectOfType.
		/// </summary>
		public MBIAPService m_purchaseService;

		[HideInInspector]
		public CInventory m_Inventory = null;

		/// <summary>
		/// Caches CInventory.instance on first read, so an m_Inventory assigned beforehand takes
		/// precedence over the singleton.
		/// </summary>
		public CInventory inventory { get { //Get the singleton instance
				if (m_Inventory == null)
					m_Inventory = CInventory.instance;
				return m_Inventory;
			} }

		public GameObject m_StoreAvatar = null;
		/// <summary>
		/// Restored on the store avatar when an equipped item is toggled off.
		/// </summary>
		public Material m_DefaultMaterial = null;

		/// <summary>
		/// Indexed by tab number; each button needs a CPropertySetInt component, which _openTab
		/// reads.
		/// </summary>
		public Button[] m_Tabs = null;
		/// <summary>
		/// The tab index reopened on every OnEnable.
		/// </summary>
		public CPropertyInt m_CurrentTabProp;
		public CPropertyString m_PropItemName;
		public GameObject m_IAPSimulationPopupPrefab = null;
		public GameObject m_CraftDialogPopupPrefab = null;
		public GameObject m_PurchaseDialogPopupPrefab = null;
		public GameObject m_PurchaseCurrencyDialogPopupPrefab = null;
		public GameObject m_NoInternetPopupPrefab = null;

		public GameObject m_BrainCounterPanel;
		/// <summary>
		/// Slides in and out through its "in" bool; its parent object is activated on show and
		/// never deactivated here.
		/// </summary>
		public Animator m_BrainCounter;

		public Transform m_PopupSceneParent = null;

		/// <summary>
		/// When non-empty, m_Heading and m_Body01 are written into the header and first body text
		/// of every popup created by PopupDialog.
		/// </summary>
		public string m_Heading;
		public string m_Body01;

		/// <summary>
		/// Invoked from OnDisable with this screen as argument.
		/// </summary>
		public delegate void OnStoreClose(CStoreScreen store);
		public OnStoreClose m_OnClose = null;

		/// <summary>
		/// Static, so it is shared by all store screens; true between OnEnable and OnDisable.
		/// </summary>
		public static bool bStoreScreenActive = false;

		public enum eDialogPopup
		{
			NONE,
			CONFIRM_PURCHASE
		}

		public void SetSelectedItem(CGameItem pItemRef)
		{
			m_PropItemName.Value = pItemRef.m_DisplayName;
		}

		/// <summary>
		/// The tester is fetched first because TestForInternet and the real-money buy flow read it.
		/// </summary>
		void OnEnable()
		{
			internet = this.GetComponent<CInternetConnectionTester>();
			bStoreScreenActive = true;
			OpenTab(m_CurrentTabProp.Value);
			InitIAP();
			TestForInternet(false);
		}

		void OnDisable()
		{
			bStoreScreenActive = false;
			if (m_OnClose != null)
				m_OnClose(this);

			HideBrainCounter();
		}

		public void OpenTab(int tab)
		{
			// Make sure the Gameobject that the script is attached to is enabled.
			gameObject.SetActive(true);
			// SetActive must come first, because a coroutine cannot be started on an inactive
			// GameObject.
			StartCoroutine(_openTab(tab));
		}

		IEnumerator _openTab(int tab)
		{
			yield return new WaitForEndOfFrame();
			// Applies that tab button's property set, then TabSelected updates which buttons can
			// be pressed.
			m_Tabs[tab].GetComponent<CPropertySetInt>().UpdatePropertySet();
			TabSelected(tab);
		}

		public void TabSelected(int tab)
		{
			//Loop through the tabs to set what is selected
			for (int i = 0; i < m_Tabs.Length; i++)
			{
				// The selected tab is made non-interactable; e.g. tab 1 of 3 leaves buttons 0 and
				// 2 pressable.
				m_Tabs[i].interactable = !(tab == i);
			}
			// Tabs 0 and 1 show the counter with its plus button; any other tab shows it without.
			ShowBrainCounter(tab == 0 || tab == 1);
		}

		public void DialogWasClosed(CPopupDialogue pPopup, Object pProp)
		{
			// Closing a popup while the store is visible leaves the counter alone; only popups
			// opened with the store hidden retract it.
			if (isActiveAndEnabled)
				return;

			HideBrainCounter();
		}

		public CPopupDialogue PopupDialog(CGameItem pItemRef, GameObject pPrefab)
		{
			// Popups can be opened while the store is hidden; the counter then appears without its
			// plus button, and DialogWasClosed hides it again.
			if (!isActiveAndEnabled)
			{
				ShowBrainCounter(false);
			}

			GameObject PopupObj = GameObject.Instantiate(pPrefab, Vector2.zero, Quaternion.identity) as GameObject;
			PopupObj.transform.SetParent(m_PopupSceneParent, false);
			PopupObj.transform.localPosition = Vector3.zero;

			CPopupDialogue pPopupDialog = PopupObj.GetComponent<CPopupDialogue>();
			// A prefab without CPopupDialogue is still instantiated, but null is returned and no
			// close callback is attached.
			if (pPopupDialog)
			{
				if (!string.IsNullOrEmpty(m_Heading))
					pPopupDialog.m_HeaderProp.Value = m_Heading;
				if (!string.IsNullOrEmpty(m_Body01))
					pPopupDialog.m_BodyProp01.Value = m_Body01;

				// Hands the item to any craft plan view inside the popup; a null item is passed
				// through as null.
				CShowCraftPlan showcraftplan = pPopupDialog.GetComponentInChildren<CShowCraftPlan >();
				if (showcraftplan != null){
					showcraftplan.m_ItemRef = pItemRef;
				}
				// The popup destroys itself on deactivation, so each dialog call creates a fresh
				// instance.
				pPopupDialog.destroyOnDeactivate = true;
				// Subscribed with -1 on every popup so DialogWasClosed runs when it closes; button
				// handlers in this class use 0.
				pPopupDialog.Subscribe(-1, DialogWasClosed, null);
			}
			return pPopupDialog;
		}

		public void HideBrainCounter()
		{
			m_BrainCounter.SetBool("in", false);
		}

		public void ShowBrainCounter(bool showPlusButton)
		{
			m_BrainCounter.transform.parent.gameObject.SetActive(true);
			m_BrainCounter.SetBool("in", true);
			// The search is recursive under the counter's transform, and the child must be named
			// exactly PlusButton.
			m_BrainCounter.transform.FindChildRecursive("PlusButton").gameObject.SetActive(showPlusButton);
		}
			
		public CPopupDialogue IAPSimulationDialog(CGameItem pItemRef)
		{
			return PopupDialog(pItemRef, m_IAPSimulationPopupPrefab);
		}

		public CPopupDialogue CraftDialog(CGameItem pItemRef)
		{
			return PopupDialog(pItemRef, m_CraftDialogPopupPrefab);
		}

		public CPopupDialogue PurchaseDialog(CGameItem pItemRef)
		{
			return PopupDialog(pItemRef, m_PurchaseDialogPopupPrefab);
		}
				
		public static void Connected () {
			// if you got this,you have internet connection!
			Debug.Log("Internet available");
		}

		CInternetConnectionTester internet;

		public bool TestForInternet(bool systemDialog)
		{
			if (internet != null) {
				if (!internet.bAttemptingConnection) {

				}
			}
			return false;
		}

		public CPopupDialogue NoInternetDialog()
		{
			CPopupDialogue pPopupDialog = PopupDialog(null, m_NoInternetPopupPrefab);
			{
				pPopupDialog.Configure ("NO INTERNET!", "Unable to complete this action", "Enable internet in System Settings", string.Empty, string.Empty, string.Empty);
			}
			return pPopupDialog;
		}
		public CPopupDialogue PurchaseCurrencyDialog(CGameItem pItemRef)
		{
			Debug.Log("Purchase Currency Popup");
			return PopupDialog(pItemRef, m_PurchaseCurrencyDialogPopupPrefab);
		}

		void ConfirmCrafting(CPopupDialogue pPopup, Object obj)
		{
			// The payload is the item passed to Subscribe in CraftSelectedItem.
			CGameItem pItemRef = (CGameItem)obj;

			Debug.Log("ConfirmCrafting:" + pItemRef.m_DisplayName + " with " + pItemRef.m_CraftingPath);
			// Crafts the path's result item, which can differ from the item shown in the dialog.
			inventory.CraftThisItem(pItemRef.m_CraftingPath.m_Result);

			if (pPopup != null)
			{
				// Detaches this handler before closing the popup; ConfirmPurchase uses the same
				// order.
				pPopup.Unsubscribe(0, ConfirmCrafting);
				pPopup.PopupClose(CPopupDialogue.eCallbackAction.Enabled);
			}
		}

		public CPopupDialogue CraftSelectedItem(CGameItem pItemRef)
		{
			CPopupDialogue pPopupDialog = null;
			// 1.  Is the player ALLOWED to purchase it right now?
			if (pItemRef != null)
			{
				// selectedItem is set to the crafting result, even when the item is not craftable;
				// the buy flow stores the item itself instead.
				CInventory.instance.selectedItem = pItemRef.m_CraftingPath.m_Result;
				if (CInventory.instance.IsItCraftable(pItemRef))
				{
					m_PropItemName.Value = pItemRef.m_DisplayName;
					pPopupDialog = CraftDialog(pItemRef);
					if (pPopupDialog != null)
					{
						pPopupDialog.m_Buttons = CPopupDialogue.eButtonStyle.SINGLE;

						// For example, prerequisites of 2 Gear and 1 Wire give "Items needed:\n2 x
						// Gear\n1 x Wire".
						string parts = "Items needed:";
						CCraftItem[] prereqs = pItemRef.m_CraftingPath.m_Prerequisites;
						for (int j = 0; j < prereqs.Length; j++)
						{
							int amount = prereqs[j].m_Count;
							string itemName = prereqs[j].m_Item.m_DisplayName;
							parts += "\n" + amount + " x " + itemName;
						}
						pPopupDialog.Configure(pItemRef.m_DisplayName, "Confirm Item Crafting?", pItemRef.m_WhyYouWantIt, parts, "CRAFT IT!", string.Empty, string.Empty);
						// The item travels as the payload that ConfirmCrafting casts back.
						pPopupDialog.Subscribe(0, ConfirmCrafting, pItemRef);
					}
				}
				else
				{
					// No handler is subscribed on this shortage dialog.
					m_PropItemName.Value = "Need More Parts!";
					pPopupDialog = PurchaseDialog(pItemRef);
					if (pPopupDialog != null)
					{
						pPopupDialog.Configure(
							pItemRef.m_DisplayName, "Missing Crafting Parts!",
							"BUY IT NOW WITH BRAAAINS?",
							pItemRef.m_WhyYouWantIt, string.Empty, string.Empty, string.Empty);
					}
				}
			}

			return pPopupDialog;
		}

		void ConfirmPurchase(CPopupDialogue pPopup, Object obj)
		{
			Debug.Log("ConfirmPurchase!");
			CGameItem pItemRef = (CGameItem)obj;
			// m_iapInited becomes true when InitIAP requests initialization, not when the service
			// reports success.
			if(m_iapInited)
			{
				// The purchase completes asynchronously, and the popup stays open until the
				// callback closes it.
				m_purchaseService.PurchaseProduct(pItemRef.m_IAPItemID, (result, data)=>
					{
						Debug.LogWarning ("Purchase result - "+ result);

						// On success the inventory is credited first; then the product's price and
						// currency code are read back from the service and recorded, with the
						// transaction id, in analytics.
						if(result)
						{
							int value = (int) m_purchaseService.GetProductPrice(pItemRef.m_IAPItemID);
							string currencyCode = m_purchaseService.GetProductCurrencyCode(pItemRef.m_IAPItemID);
							inventory.Purchase(pItemRef);
							CServices.Instance.analytics.Purchase(pItemRef.m_IAPItemID, currencyCode, value, "SCRAP", "PREMIUM", pItemRef.m_Units, data.TransactionId);
							
							if(pPopup != null)
							{
								pPopup.Unsubscribe(0, ConfirmPurchase);
								pPopup.PopupClose(CPopupDialogue.eCallbackAction.Enabled);
							}
						}
						else
						{
							// A failure closes the popup the same way as a success, without
							// crediting anything.
							Debug.LogWarning ("Purchase Failed - "+ result);

							if(pPopup != null)
							{
								pPopup.Unsubscribe(0, ConfirmPurchase);
								pPopup.PopupClose(CPopupDialogue.eCallbackAction.Enabled);
							}
						}

					});
			}
			else
			{
				Debug.LogWarning ("Purchase was not ready");
				if (pPopup != null) {
					pPopup.Unsubscribe (0, ConfirmPurchase);
					pPopup.PopupClose (CPopupDialogue.eCallbackAction.Enabled);
				}
			}
		}

		public void NoInternetCallback(){
			NoInternetDialog();
		}

		/// <summary>
		/// Holds the item across the asynchronous connection check, because
		/// Callback_BuySelecteditemDialogPrompt takes no arguments.
		/// </summary>
		CGameItem m_CurrentItem = null;
		public void BuySelecteditemDialogPrompt(CGameItem pItemRef)
		{
			m_CurrentItem = pItemRef;

			// Only real-money items need sign-in and a connection; all other items go straight to
			// the dialog.
			if (pItemRef.m_Path == CGameItem.eAcquisition.SPEND_REAL_WORD_CURRENCY) {

				if (Prime31.PlayGameServices.isSignedIn()) {
					// The tester calls NoInternetCallback when offline and the prompt callback
					// when connected.
					internet.ConnectBeforeDisplay ( NoInternetCallback, Callback_BuySelecteditemDialogPrompt );
				} else {
					// When the player is not signed in, a native Android alert is shown and no
					// store popup opens.
					Prime31.EtceteraAndroid.setAlertDialogTheme (Prime31.EtceteraAndroid.AlertDialogTheme.DeviceDefaultLight);
					Prime31.EtceteraAndroid.showAlert ("PLAY SERVICES", "You need to be signed into Google Play for this functionality.", "Okay");
				}
			}else{
				Callback_BuySelecteditemDialogPrompt ();
			}
		}

		void Callback_BuySelecteditemDialogPrompt (){

			CGameItem pItemRef = m_CurrentItem;

			// 1.  Is the player ALLOWED to purchase it right now?
			if (pItemRef != null)
			{
				CInventory.instance.selectedItem = pItemRef;
				
				CPopupDialogue pPopupDialog = null;
				
				// Real-money items get the IAP confirmation popup wired to ConfirmPurchase;
				// consumable and other items get the purchase dialog, differing only in whether
				// the why-you-want-it text is shown.
				if (pItemRef.m_Path == CGameItem.eAcquisition.SPEND_REAL_WORD_CURRENCY) {
					Debug.Log ("SPEND REAL CURRENCY");
						// Created with a null item; the item reaches ConfirmPurchase through the
						// Subscribe payload instead.
						pPopupDialog = IAPSimulationDialog(null);
						if (pPopupDialog != null)
						{
							pPopupDialog.Configure(pItemRef.m_DisplayName, "Are you sure?", pItemRef.m_WhyYouWantIt, "Buy Now", string.Empty, string.Empty);
							pPopupDialog.Subscribe(0, ConfirmPurchase, pItemRef);
						}
				}
				else if (pItemRef.m_bIsConsumable)
				{
					// Affordable items get a confirm dialog with no handler subscribed here;
					// unaffordable ones get the currency dialog only when TestForInternet returns
					// true.
					if (CInventory.instance.IsItemAffordable(pItemRef))
					{
						m_PropItemName.Value = pItemRef.m_DisplayName;
						pPopupDialog = PurchaseDialog(pItemRef);
						if (pPopupDialog != null)
						{
							pPopupDialog.Configure(pItemRef.m_DisplayName, "Confirm Purchase?", pItemRef.m_WhyYouWantIt, string.Empty, string.Empty, string.Empty);
						}
					}
					else if(TestForInternet(true))
					{
						m_PropItemName.Value = "Need More BRAAAINS!";
						pPopupDialog = PurchaseCurrencyDialog(pItemRef);
						if (pPopupDialog != null)
						{
							pPopupDialog.Configure(pItemRef.m_DisplayName, "You don't have enough BRAINS to purchase this item.", string.Empty, string.Empty, string.Empty, string.Empty);
						}
					}
				}
				else
				{
					if (CInventory.instance.IsItemAffordable(pItemRef))
					{
						m_PropItemName.Value = pItemRef.m_DisplayName;
						pPopupDialog = PurchaseDialog(pItemRef);
						if (pPopupDialog != null)
						{
							pPopupDialog.Configure(pItemRef.m_DisplayName, "Confirm Purchase?", string.Empty, string.Empty, string.Empty, string.Empty);
						}
					}
					else if(TestForInternet(true))
					{
						m_PropItemName.Value = "Need More BRAAAINS!";
						pPopupDialog = PurchaseCurrencyDialog(pItemRef);
						if (pPopupDialog != null)
						{
							pPopupDialog.Configure(pItemRef.m_DisplayName, "You don't have enough BRAINS to purchase this item.", string.Empty, string.Empty, string.Empty, string.Empty);
						}
					}
				}

			}
		}

		public void BuySelectedItem(CGameItem pItemRef, eDialogPopup popupRequired)
		{
			// CONFIRM_PURCHASE runs the full prompt; NONE only opens the purchase dialog,
			// unconfigured.
			if (popupRequired == eDialogPopup.CONFIRM_PURCHASE)
			{
				BuySelecteditemDialogPrompt(pItemRef);
			}
			else
			{
				PurchaseDialog(pItemRef);
			}
		}

		public void EquipSelectedItem(CGameItem pItemRef)
		{
			if (m_StoreAvatar)
			{
				//Find the base mesh
				SkinnedMeshRenderer mesh = m_StoreAvatar.GetComponentInChildren<SkinnedMeshRenderer>();
				// Nothing changes unless the store avatar has a skinned mesh and the item has an
				// avatar material.
				if ((mesh != null)
				    &&
				    (pItemRef.m_AvatarMaterial != null))
				{
					CInventory.CPlayerItem pPlayerItem = null;

					// The bool result is ignored; ownership is judged by whether an owned-item
					// record comes back.
					CInventory.instance.DoesPlayerOwnItem(pItemRef, out pPlayerItem);
					if (pPlayerItem != null)
					{
						// Acts as a toggle: an equipped item reverts to m_DefaultMaterial and an
						// unequipped one applies its own; setting sharedMaterial avoids a
						// per-renderer material copy.
						if (pPlayerItem.m_bIsEquipped)
						{
							mesh.sharedMaterial = m_DefaultMaterial;
							pPlayerItem.m_bIsEquipped = false;
						}
						else
						{
							Debug.Log ("DressUp:" + pItemRef.m_DisplayName);
							mesh.sharedMaterial = pItemRef.m_AvatarMaterial;
							pPlayerItem.m_bIsEquipped = true;
						}
					}
				}
			}
		}

		public void UpgradeSelectedItem(CGameItem pItemRef)
		{
			Debug.Log ("Upgrade:" + pItemRef.m_DisplayName);
		}

		/// <summary>
		/// Static, so initialization runs once for all store screens and stays marked done even if
		/// it fails.
		/// </summary>
		static bool m_iapInited = false;
		static System.Action<bool> ev;
		private void InitIAP()
		{
			if (m_purchaseService == null)
				m_purchaseService = FindObjectOfType(typeof(MBIAPService)) as MBIAPService;

			if(!m_iapInited)
			{
				m_iapInited = true;

				// Only premium-currency items are registered as IAP products.
				CGameItem[] currencyCategory = CInventory.instance.GetIemCategory(CInventory.eSubCategories.PREMIUM_CURRENCY);

				List<string> list = new List<string>();

				foreach(CGameItem item in currencyCategory)
				{
					list.Add(item.m_IAPItemID);
				}
					

				// Created once and reused; it only logs the result of initialization.
				if(ev==null){
					ev = delegate(bool response) {
						Debug.LogWarning("IAP Init returned - " + response);
					};
				}
				m_purchaseService.InitService(list.ToArray(), m_AndroidIAPKey, false, ev);
			}
		}
	}
}
