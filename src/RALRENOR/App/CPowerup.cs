/*
 * Drives one powerup button in play: it mirrors a saved owned-count property onto the button's
 * colours, count label, glow and buy/use children, and spends one unit when the player fires the
 * effect. Add, KillAll and ExtendLaserSight each check for stock first; with stock they apply the
 * effect and call UsePowerup, otherwise ShowPopup pauses the game and opens a store dialogue
 * chosen by the item's acquisition path. Those dialogue and store-close callbacks end in
 * ResumeGamePowerUpMenu, which clears the shared pause and failed-level flags. Buying an ammo
 * reload closes the out-of-ammo panel and opens a store tab; when the store closes, the lineup is
 * refilled with the level's ammo, a unit is spent and the game-over check restarts.
 */
namespace RALRENOR.App
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;
	using RALRENOR.Framework;

public class CPowerup : MonoBehaviour 
	{
		/// <summary>
		/// Saved count of units held; zero or below means the item must be bought before it can be
		/// used.
		/// </summary>
		public CPropertyInt m_Owned;
		/// <summary>
		/// Store item for this powerup; its m_Path picks the dialogue in ShowPopup, and its
		/// m_Amount is the cost shown on the buy button and compared in HaveEnough.
		/// </summary>
		public CGameItem m_GameItem;
		/// <summary>
		/// Ammo that Add pushes onto the lineup.
		/// </summary>
		public CAmmo m_Ammo;
		/// <summary>
		/// Laser sight level; ExtendLaserSight raises it to 2 only while it is below 2.
		/// </summary>
		public CPropertyInt m_LaserSight;
		/// <summary>
		/// Set true by UsePowerup; ExtendLaserSight refuses to apply while it is already true.
		/// </summary>
		public CPropertyBool m_PowerupsInUse;
		/// <summary>
		/// Shared pause flag, set true by ShowPopup and false by both resume methods.
		/// </summary>
		public CPropertyBool m_GamePauseProperty;
		/// <summary>
		/// Optional; both resume methods clear it only when it is assigned.
		/// </summary>
		public CPropertyBool m_FailedLevelProperty;
		/// <summary>
		/// Balance that HaveEnough compares with the item cost; when unassigned the item counts as
		/// affordable.
		/// </summary>
		public CPropertyInt m_PremiumCurrency;

		private Button _button;
		private Image _icon;
		/// <summary>
		/// Found in OnEnable, and looked up again by InstaKill and ActualAmmoReload if it is still
		/// null.
		/// </summary>
		private CAmmoLineup _lineup;

		//UI for displaying owned state
		private GameObject _clickToBuy;
		/// <summary>
		/// Child objects found by name in OnEnable; any may be missing, and UpdateButton skips
		/// whichever is null.
		/// </summary>
		private GameObject _owned;
		private Transform _buyButton;
		private Transform _useButton;
		private GameObject _glow;

		/// <summary>
		/// Caches the button, glow, icon, lineup and named children, hooks UpdateButton to the
		/// owned count, then calls it once so the UI matches the current count before any change
		/// arrives.
		/// </summary>
		void OnEnable() 
		{
			//Event handling for owned items.
			_button = gameObject.GetComponent<Button>();
			_glow = gameObject.FindChildPath("Glow");
			Transform transformIcon = transform.FindChildRecursive("Icon");
			// The icon is optional; without a child named Icon, UpdateButton leaves the icon
			// colour alone.
			if (transformIcon != null) _icon = transformIcon.GetComponent<Image>();
			_lineup = FindObjectOfType<CAmmoLineup>();

			_clickToBuy = gameObject.FindChildPath("ClickToBuy");
			_owned = gameObject.FindChildPath("Owned");

			if (m_Owned != null)
			{
				// UpdateButton reruns on every change to m_Owned, so count, colours and buy/use
				// buttons stay in step with the inventory; an earlier enable's subscription is
				// dropped first, and OnDestroy removes this one.
				m_Owned.Unsubscribe(UpdateButton);
				m_Owned.Subscribe(UpdateButton);
			}

			// Found after the subscription but before the first UpdateButton call, so the initial
			// refresh already sees them.
			_buyButton = transform.FindChildRecursive("Button_Buy");
			_useButton = transform.FindChildRecursive("Button_Use");

			UpdateButton();
		}

		void Update()
		{
			// Checked every frame through OwnedCount, so the glow also shows when m_Owned is
			// unassigned, since OwnedCount then reports 0.
			if (_glow != null) _glow.SetActive(OwnedCount == 0);
		}

		void OnDestroy()
		{
			if (m_Owned != null)
			{
				// Removes the handler so later changes to the count no longer call UpdateButton on
				// this component.
				m_Owned.Unsubscribe(UpdateButton);
			}
		}

		/// <summary>
		/// The optional parameter lets this serve both as the property's change callback and as a
		/// direct call. Any count of zero or below, such as -1, is handled like 0: grey normal
		/// colour, white highlight, buy prompt and buy button shown, count and use button hidden. A
		/// count of 3 gives white normal colour, red highlight, the label "3" and the use button.
		/// </summary>
		private void UpdateButton(CProperty<int> prop = null)
		{
			if (_button != null)
			{
				ColorBlock colour = _button.colors;
				colour.normalColor = m_Owned.Value <= 0 ? _button.colors.disabledColor : Color.white;
				colour.highlightedColor = m_Owned.Value <= 0 ? Color.white : Color.red;
				// ColorBlock is a struct, so the edited copy only takes effect once it is assigned
				// back to the button.
				_button.colors = colour;

				// The icon follows the same grey-or-white rule as the button's normal colour.
				if (_icon != null) _icon.color = m_Owned.Value <= 0 ? _button.colors.disabledColor : Color.white;
			}

			//Show to buy the item
			if (_clickToBuy != null)
			{
				_clickToBuy.SetActive(m_Owned.Value <= 0);
			}

			//Show number of owned
			if (_owned != null)
			{
				_owned.SetActive(m_Owned.Value > 0);
				if (m_Owned.Value > 0)
				{
					// The count is written into the first Text found under the Owned object.
					Text text = _owned.GetComponentInChildren<Text>();
					if (text != null)
					{
						text.text = m_Owned.Value.ToString();
					}
					else
                    {
                        Debug.Log("NO OWNED/TEXT IN: " + gameObject.GetPath());
                    }
				}
			}

			//Show the correct buy/use button
			if (_buyButton != null)
			{
				_buyButton.gameObject.SetActive(m_Owned.Value <= 0);							//BUTTON
                // The buy button must have a child named Cost carrying a Text component; it is
                // fetched without a null check.
                Text buyButtonText = _buyButton.FindChild("Cost").GetComponent<Text>();	        //CHILD
				// Thousands separators are added, so a cost of 1500 shows as 1,500.
				buyButtonText.text = m_GameItem.m_Amount.ToString("#,##0");
            }

			if (_useButton != null)
			{
				_useButton.gameObject.SetActive(m_Owned.Value > 0);
			}

		}


		private void BuyAmmoReload()
		{
			CStoreScreen store = gameObject.FindPath("Canvas_InGame/Panel_Store").GetComponent<CStoreScreen>();

			if(CInventory.instance.IsItemAffordable(m_GameItem)){
				CInventory.instance.Purchase(m_GameItem);
				BUTTON_ReloadAmmo();
			}
			else if (store.TestForInternet(false))
			{
				CPopupDialogue popup = store.PurchaseCurrencyDialog(m_GameItem);
				popup.Configure("YOU NEED MORE BRAAAINS!", "MORE BRAAAINS...", string.Empty, string.Empty, string.Empty, string.Empty);
			}
			else
			{
				//Show no internet popup
				store.NoInternetDialog();
			}
		}

		/// <summary>
		/// True only for a count above zero; a count of 0 or any negative value sends callers to
		/// the store popup.
		/// </summary>
		private bool IsPowerupAvailable()
		{
			if(m_Owned.Value > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// With stock, pushes m_Ammo onto the lineup and spends one unit; without, opens the
		/// purchase popup, whose callbacks only resume play, so a newly bought unit needs another
		/// press to be used.
		/// </summary>
		public void Add()
		{
			if (IsPowerupAvailable()) {
				// The true flag goes to CAmmoLineup.AddAmmo; ActualAmmoReload passes false for
				// level ammo.
				_lineup.AddAmmo (m_Ammo, true);
				UsePowerup ();
			} else {
				ShowPopup (AddPopupConfirmed, AddPopupCancelled, StoreClosedCallback);
			}
		}

		/// <summary>
		/// Both dialogue buttons end the same way: the pause and failed-level flags are cleared so
		/// play continues.
		/// </summary>
		public void AddPopupCancelled(CPopupDialogue pPopup, Object pProp){
			Debug.Log("Add Powerup cancelled!");
			ResumeGamePowerUpMenu(); 
		}

		public void AddPopupConfirmed(CPopupDialogue pPopup, Object pProp){

			Debug.Log("Add Powerup cancelled!");
			ResumeGamePowerUpMenu(); 
		}

		/// <summary>
		/// Removes itself from the store's close event before resuming, so a later close of the
		/// store does not resume the game again through this powerup.
		/// </summary>
		public void StoreClosedCallback(CStoreScreen pStore)
		{
			pStore.m_OnClose -= StoreClosedCallback;
			ResumeGamePowerUpMenu();
		}

		/// <summary>
		/// Runs InstaKill as a coroutine because the kills are spread over time; without stock it
		/// opens the same purchase popup as Add.
		/// </summary>
		public void KillAll()
		{
			if(IsPowerupAvailable()){
				StartCoroutine(InstaKill());
			}else{
				ShowPopup(AddPopupConfirmed, AddPopupCancelled, StoreClosedCallback); 
			}
		}

		/// <summary>
		/// The unit is spent first, so the count drops at once even though the effect plays out
		/// over the following seconds.
		/// </summary>
		private IEnumerator InstaKill()
		{
			UsePowerup();

			//Animate the firearms
			CPlayerAvatar player = GameObject.FindObjectOfType<CPlayerAvatar>();
			// Sets the avatar's kill-all flag and resets animator speed to 1 before firing the
			// killall trigger.
			player._weaponControl._killAll = true;
			player.pAnimator.speed = 1.0f;
			player.pAnimator.SetTrigger("killall");

			// The zombie list is taken once at the start, so zombies that appear during the
			// sequence are not killed by it.
			CZombieController[] zombies = FindObjectsOfType<CZombieController>();
			for (int i = 0; i < zombies.Length; ++i)
			{
				// Each kill waits half a second first: five zombies take 2.5 s, then 0.25 s more
				// before the lineup is drained.
				yield return new WaitForSeconds(0.5f);
				zombies[i].InstaKill();
			}
			yield return new WaitForSeconds(0.25f);
			// The lineup may not have been found at OnEnable, so it is looked up again here.
			if (_lineup == null)
			{
				_lineup = FindObjectOfType<CAmmoLineup>();
			}
			// Calls UseAmmo until Count reaches 0, so UseAmmo has to lower Count each time for
			// this loop to end.
			while (_lineup.Count > 0)
			{
				_lineup.UseAmmo();
			}
		}

		/// <summary>
		/// Applies only while the laser level is below 2 and no powerup is in use; otherwise it
		/// only logs and keeps the unit. For example, level 1 with nothing in use becomes 2, one
		/// unit is spent and the pause is lifted.
		/// </summary>
		public void ExtendLaserSight()
		{
			if(IsPowerupAvailable()){
				if(m_LaserSight.Value < 2 && m_PowerupsInUse.Value == false)
				{
					m_LaserSight.Value = 2;
					UsePowerup();
					ResumeGamePowerUpMenu();
				}else{
					Debug.Log("POWERUP - ALREADY IN PLAY!\nTODO - Add Warning/Error UI SFX call here!");
				}
			}else{
				ShowPopup(AddPopupConfirmed, AddPopupCancelled, StoreClosedCallback); 
			}

         }

         //invoked by onclick event of the button
         public void BUTTON_ReloadAmmo()
         {
             // Reloads and spends a unit without checking the owned count first.
             UnityEngine.Debug.Log("BUTTON_ReloadAmmo()");
             ReloadAmmoAndResume();
         }

         private void ReloadAmmoIfAvailable()
         {
             if (IsPowerupAvailable())
             {
                 ReloadAmmoAndResume();
             }
             else
             {
                 UnityEngine.Debug.Log("Reload Ammo Called but we don't have any AMMO packs!?!? WTF?");
             }
         }

         /// <summary>
         /// Refills the lineup, then clears the flags and restarts the game-over check, then spends
         /// one unit and marks powerups as in use.
         /// </summary>
         private void ReloadAmmoAndResume()
         {
             ActualAmmoReload();
             ResumeGame();
             UsePowerup();
         }
         /// <summary>
         /// Adds each entry of the current level's m_Ammo array to the lineup in array order,
         /// passing false.
         /// </summary>
         private void ActualAmmoReload()
		{
			if (_lineup == null)
			{
				_lineup = FindObjectOfType<CAmmoLineup>();
			}

            Debug.Log("ActualAmmoReload!");

            CAmmo[] someAmmo = CLevelDesigner.inst.m_CurrentLevel.m_Ammo;
            for (int i = 0; i < someAmmo.Length; i++)
            {
                _lineup.AddAmmo(someAmmo[i], false);
            }
        }
		
		/// <summary>
		/// Clears the failed-level flag when assigned, then the pause flag; unlike ResumeGame it
		/// does not restart the game-over check.
		/// </summary>
		private void ResumeGamePowerUpMenu()
		{
			if(m_FailedLevelProperty != null)
				m_FailedLevelProperty.Value = false;

			m_GamePauseProperty.Value = false;
		}

		/// <summary>
		/// Used after an ammo reload: besides clearing both flags it calls OnGameStart on the
		/// scene's CGameOverCheck, which has to exist.
		/// </summary>
		private void ResumeGame()
		{
		if(m_FailedLevelProperty != null)
			m_FailedLevelProperty.Value = false;

		CGameOverCheck gameOverCheck = FindObjectOfType<CGameOverCheck>();
		gameOverCheck.OnGameStart(null);

			m_GamePauseProperty.Value = false;
		}

		/// <summary>
		/// Entry point for buying a reload: it hides the out-of-ammo panel and opens store tab 1,
		/// and the refill happens later in StoreClosedAmmoReload when the store closes.
		/// </summary>
		public void BUTTON_PurchaseAmmoReload()
		{
            UnityEngine.Debug.Log("BUTTON_PurchaseAmmoReload()");
			POPUP_PurchaseAmmoReload();

		}

        //Menu Screen- Use GUI Button
        private void POPUP_PurchaseAmmoReload()
		{
            UnityEngine.Debug.Log("POPUP_PurchaseAmmoReload()");

			//1. Close The Panel_OutOfAmmo
			CloseOutOfAmmoPanel();

			//2. Popup the STORE SCREEN	
			GameObject storeEtcPanel = gameObject.FindPath("Canvas_InGame/Panel_Store");
			CStoreScreen store = storeEtcPanel.GetComponent<CStoreScreen>();

			// Subscribed before the tab opens; StoreClosedAmmoReload unsubscribes itself on the
			// first close.
			store.m_OnClose += StoreClosedAmmoReload;

            store.OpenTab(1);
		}

		private void PurchaseWasCancelled(CPopupDialogue pPopup, Object pProp)
		{
            Debug.Log("Powerup Purchase Was CANCELLED!");
        }

        private void PurchaseWasConfirmed(CPopupDialogue pPopup, Object pProp)
        {
            UnityEngine.Debug.Log("Powerup Purchase Was CONFIRMED!");

            bool success = CInventory.instance.IsItemAffordable(m_GameItem);
            if (success)
            {         
                UnityEngine.Debug.Log("POWER-UP was Purchased");
                if (IsPowerupAvailable() == true)
                {
                    UnityEngine.Debug.Log("POWER-UP is available");
                    ActualAmmoReload();
                    ResumeGame();
                    UseAmmoReload();
                }else
                {
                    UnityEngine.Debug.Log("POWER-UP is NOT available");
                }
            }
            else
            {
                UnityEngine.Debug.Log("NOT ENOUGH CURRENCY - STORE DISPLAY SO WE CAN BUY MORE!");
            }
        }

        /// <summary>
        /// Hides the out-of-ammo panel if it exists at that path; nothing happens if it is absent.
        /// </summary>
        private void CloseOutOfAmmoPanel()
		{
			GameObject outOfAmmoPanel = gameObject.FindPath("Canvas_InGame/Panel_OutOfAmmo");
			if (outOfAmmoPanel != null)
			{
				outOfAmmoPanel.SetActive(false);
			}

		}

		//Called After PurchaseAmmoReload()
		private void UseAmmoReload()
        { 
			// Spends one unit and saves the count like UsePowerup, but leaves m_PowerupsInUse
			// unchanged.
			if (m_Owned != null)
			{
				m_Owned.Value -= 1;
				m_Owned.Save();
			}
        }
        	
		/// <summary>
		/// Saves the lowered count right away and sets m_PowerupsInUse, which blocks
		/// ExtendLaserSight until something clears it.
		/// </summary>
		private void UsePowerup(){

			if (m_Owned != null)
			{
				m_Owned.Value -= 1;
				m_Owned.Save();
			}
			
			m_PowerupsInUse.Value = true;
		}

        /// <summary>
        /// Asks the store for a dialogue matching the item's acquisition path: crafting, real-money
        /// purchase (or the no-internet dialogue when offline), or game-currency purchase. Any
        /// other path only logs and returns null.
        /// </summary>
        private CPopupDialogue ShowPopup(CPopupDialogue.OnButtonClicked confirmCallback, CPopupDialogue.OnButtonClicked cancelCallback, CStoreScreen.OnStoreClose storeCloseCallback)
        {
            CPopupDialogue dialogue = null;

			GameObject storeEtcPanel = gameObject.FindPath("Canvas_InGame/Panel_Store");
			CStoreScreen store = storeEtcPanel.GetComponent<CStoreScreen>();

			// The pause is set before the item is checked, so a null m_GameItem or an unknown path
			// returns null with the game still paused.
			m_GamePauseProperty.Value = true;
			if(m_GameItem != null){
				switch(m_GameItem.m_Path){
					case CGameItem.eAcquisition.USE_CRAFTING :

						dialogue = store.CraftSelectedItem(m_GameItem);
						break;

					case CGameItem.eAcquisition.SPEND_REAL_WORD_CURRENCY :

						if(store.TestForInternet(false) == true)
                        {
                            UnityEngine.Debug.Log("OPEN SPEND MONEY POPUP");
							dialogue = store.PurchaseCurrencyDialog(m_GameItem);
                        }else
                        {
                            dialogue = store.NoInternetDialog();
                        }
						break;

					case CGameItem.eAcquisition.SPEND_GAME_CURRENCY :

                        UnityEngine.Debug.Log("OPEN SPEND CURRENY POPUP");
						dialogue = store.PurchaseDialog(m_GameItem);

						//Set the dialog text!
						bool success = CInventory.instance.IsItemAffordable(m_GameItem);

                        // The message depends on affordability, but the same purchase dialogue is
                        // shown either way.
                        string errorString = (success == true) ? "Confirm Purchase?":"You'll Need More Scrap";

						// The dialogue also needs a CShowSelectedItem in its children, which is
						// then filled with the item.
						dialogue.Configure(m_GameItem.m_DisplayName, errorString, m_GameItem.m_WhyYouWantIt, string.Empty, string.Empty, string.Empty);

						//Display Added Item
						dialogue.GetComponentInChildren<CShowSelectedItem>().AddItemsToUI(m_GameItem);

						break;

					default :
						UnityEngine.Debug.Log("CAN'T OPEN STORE FOR PATH: " + m_GameItem.m_Path.ToString());
					break;
				}

				if(dialogue != null)
				{
	                UnityEngine.Debug.Log("DEV 08-12-2015 - STORE POPUP DISABLED (TODO REWORK LOGIC!!!)");
	                if (dialogue != null)
	                {
	                    // Button index -1 is wired to cancel and 0 to confirm; null callbacks are
	                    // skipped.
	                    if (cancelCallback != null)
	                        dialogue.Subscribe(-1, cancelCallback, null);
	                    if (confirmCallback != null)
	                        dialogue.Subscribe(0, confirmCallback, null);

	                    // The close callback stays on the store's event until it removes itself,
	                    // as StoreClosedCallback does.
	                    if (storeCloseCallback != null)
	                        store.m_OnClose += storeCloseCallback;
	                }
	            }
			}
			return dialogue;
        }

		/// <summary>
		/// Equal values count as enough: cost 500 with balance 500 is true, with 499 false.
		/// </summary>
		public bool HaveEnough {
			get
			{
				if(m_PremiumCurrency == null)
				{
					return true;
				}
				return m_GameItem.m_Amount <= m_PremiumCurrency.Value;
			}
		}

		/// <summary>
		/// Returns 0 when m_Owned is unassigned, which is what Update relies on for the glow.
		/// </summary>
		public int OwnedCount {
			get
			{
				if(m_Owned == null){
					return 0;
				}
				return m_Owned.Value;
			}
		}

		//Callback function for dialog for player buying item and we don't have it
		private void StorePopupClosed(CPopupDialogue popup, Object ignored)
		{
			m_GamePauseProperty.Value = false;
			if (m_Owned.Value > 0)
			{
				_button.onClick.Invoke();
			}
		}

		//Callback function for dialog for player buying item and we don't have it
		private void StoreClosedAmmoReload(CStoreScreen store)
		{
			UnityEngine.Debug.Log("StoreClosedAmmoReload()");
			// Unsubscribes first so only this close triggers it; then, with a positive count,
			// refills the lineup, spends one unit and resumes, and otherwise only logs.
			store.m_OnClose -= StoreClosedAmmoReload;
            if (m_Owned.Value > 0)
            {
                UnityEngine.Debug.Log("USE IT!");
                ActualAmmoReload();
                UseAmmoReload();
                ResumeGame();
            }
            else
            {
                UnityEngine.Debug.Log("StoreClosedAmmoReload() - Called but we have no AMMO! WTF?");
            }
        }

        //we want to use the item
        private void StoreClosed(CStoreScreen store)
		{
			UnityEngine.Debug.Log("StoreClosed()");

			store.m_OnClose -= StoreClosed;
			if (m_Owned.Value > 0)
			{
				UnityEngine.Debug.Log("USE IT!");
				UsePowerup();
				ResumeGame();
			}else
			{
				GameObject losePanel = gameObject.FindPath("Canvas_InGame/Panel_LoseLevel");
				if (losePanel != null)
				{
					losePanel.SetActive(true);
				}
			}
		}

		private IEnumerator _unpause()
		{
			yield return new WaitForEndOfFrame();
			m_GamePauseProperty.Value = false;
		}
	}
}
