/*
 * Central item store, reached through a static instance that caches the CInventory found on a
 * scene object named _Inventory. It holds designer-filled catalogs per category, the player's held
 * entries in m_PlayerItems, and integer properties for XP, premium currency and in-game
 * currencies. At Start the new-game entries are marked owned and equipped and appended to
 * m_PlayerItems. Purchases send consumables through their acquisition path and other items through
 * premium currency; each acquisition appends a new entry and raises the item's own currency
 * property by its units. Crafting reads and lowers prerequisites through those same item currency
 * properties.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using RALRENOR.Framework;

namespace RALRENOR.App
{
  [Serializable]
  public class CInventory: MonoBehaviour
  {
    #region Public members

    [Header("Enable/Disable currency checks")]
    public bool                     m_bUnlimitedSpending;

    // Master Pool; All items are owned by Inventory.
    public CGameItem[]              m_PremiumCurrency;
    public CGameItem[]              m_CraftingCurrency;
    public CGameItem[]              m_WearablesInventory;
    public CGameItem[]              m_AmmoInventory;
    public CGameItem[]              m_UpgradesInventory;
    public CGameItem[]              m_BoostersInventory;
    /// <summary>
    /// Entries granted at Start. The same CPlayerItem objects, not copies, are added to
    /// m_PlayerItems, so later changes affect both.
    /// </summary>
    public CPlayerItem[]            m_NewGameItems;
    #endregion


    #region Private Members
    private static CInventory      m_Inventory;
    #endregion


    /// <summary>
    /// Returns the cached component. While it is still null, every access searches the scene by
    /// name again, and it returns null until an active object named _Inventory with a CInventory
    /// exists.
    /// </summary>
    public static CInventory instance
    { 
      get 
      {
        if ( m_Inventory == null )
        {
          GameObject pObj = GameObject.Find("_Inventory");

          if( pObj != null )
          {
            m_Inventory = pObj.GetComponent<CInventory>();
          }
        }
        return m_Inventory;
      }
    }

    /// <summary>
    /// Slots are the functional group of items:
    /// Escape Vehicle
    ///   wearables: hats & pants
    ///   gear: winches & fuel canisters
    /// AngerProjectil
    ///   weapon: CrossBow
    ///   WeaponUpgrades: arrows
    ///                   damage
    ///                   range
    ///                   speed
    /// </summary>
    public enum eSubCategories
    {
      NONE = 0,
      PREMIUM_CURRENCY,         // If you purchase with IAP purchase, it adds to this category
      AMMO,                     // These are consumed each time a single instance is used
      WEAPONS,                  // This is an attribute of the Weapon's prefab
      WEARABLES,                // This is an attribute of the Player's DNA outfit
      MATERIALS,                // This is crafting ITEM 
      SPECIALS,                 // Thse are advanced game artifacts         
      UPGRADES,                 // Attributes of the weapon fired
      BOOSTERS,                 // Attributes of the player (ie sprint for 10 seconds)
    }

    [Serializable]
    public class CPlayerItem
    {
      // What Item is this?
      public CGameItem       m_ItemRef;
      
      // STATUS
      [Header("Status Flags", order=1)]
      public int            m_Count;
      public bool           m_bOwn;                 // If m_bOwn is false, you can't use the item even if it's in SLOT
      public bool           m_bIsEquipped;          // If m_bOwn is true, this makes it active. Only 1 item per group/category can be true
    }


    public CPropertyInt m_PlayerXPProp;
    public CPropertyInt m_PremiumCurrencyProp;
    /// <summary>
    /// Indexed by item type minus CURRENCY_CRAFTING, so CURRENCY_CRAFTING items use index 0.
    /// </summary>
    public CPropertyInt[] m_InGameCurrencyProps;
    /// <summary>
    /// May hold several entries for the same item, because PlayerAcquireItem appends instead of
    /// merging; the int overload of DoesPlayerOwnItem sums them.
    /// </summary>
    public List<CPlayerItem> m_PlayerItems;




    void Start()
    {
      // After these two calls every new-game entry is owned and equipped, whatever the inspector
      // had set.
      ResetItems(m_NewGameItems);
      SetOwnership(m_NewGameItems);

      // free gift
      foreach (CPlayerItem myItem in m_NewGameItems)
      {
        m_PlayerItems.Add(myItem);
      }
    }

    void SetOwnership(CPlayerItem[] pItems)
    {
      for (int i=0; i < pItems.Length; i++)
      {
        pItems[i].m_bOwn = true;
        pItems[i].m_bIsEquipped = true;
      }
    }

    void ResetItems(CPlayerItem[] pItems)
    {
      for (int i=0; i < pItems.Length; i++)
      {
        pItems[i].m_bOwn = false;
        pItems[i].m_bIsEquipped = false;
      }
    }

    public int GetPlayerXP()
    {
      // Returns 0 when no XP property is assigned.
      if ( m_PlayerXPProp != null )
      {
        return m_PlayerXPProp.Value;
      }
      
      return 0;
    }

    /// <summary>
    /// Maps a category to one catalog array. NONE and SPECIALS return null, so callers must handle
    /// a null result.
    /// </summary>
    public CGameItem[] GetIemCategory(eSubCategories filter)
    {
      CGameItem[]    category = null;
      switch (filter)
      {
        case eSubCategories.NONE:
        break;

        case eSubCategories.PREMIUM_CURRENCY:
        category = m_PremiumCurrency;
        break;

        case eSubCategories.AMMO:
        category = m_AmmoInventory;
        break;

        case eSubCategories.WEAPONS:
        category = m_UpgradesInventory;
        break;

        case eSubCategories.WEARABLES:
        category = m_WearablesInventory;
        break;

        case eSubCategories.MATERIALS:
        category = m_CraftingCurrency;
        break;

        case eSubCategories.SPECIALS:
        break;

        case eSubCategories.UPGRADES:
        category = m_UpgradesInventory;
        break;

        case eSubCategories.BOOSTERS:
        category = m_BoostersInventory;
        break;
      }

      return category;
    }



    //--------------------------
    // Selection
    //--------------------------
    public CGameItem selectedItem { get; set; }


    /// <summary>
    /// Matches entries by asset reference and returns the first owned one. With no owned match, the
    /// result is false and the out entry is null.
    /// </summary>
    public bool DoesPlayerOwnItem(CGameItem pItemRef, out CPlayerItem pPlayerItemRef)
    {
      bool bOwns = false;
      pPlayerItemRef = null;

      foreach(CPlayerItem item in m_PlayerItems)
      {
        if( item.m_ItemRef == pItemRef )
        {
          if ( item.m_bOwn == true )
          {
            pPlayerItemRef = item;
            bOwns = item.m_bOwn;
            break;
          }
        }
      }
      return bOwns;
    }


    /// <summary>
    /// Returns the count summed over the owned entries; the count is 0 when the item is not owned.
    /// </summary>
    public bool DoesPlayerOwnItem(CGameItem pItemRef, out int itemUnitCount)
    {
      // Example: two owned entries of the item with counts 3 and 5 give 8 and true; an entry with
      // m_bOwn false adds nothing.
      bool bOwns = false;
      itemUnitCount = 0;
      foreach(CPlayerItem item in m_PlayerItems)
      {
        if ( item.m_ItemRef == pItemRef )
        {
          if ( item.m_bOwn == true )
          {           
            itemUnitCount += item.m_Count;
            bOwns = item.m_bOwn;
          }
        }
      }      
      return bOwns;
    }


    /// <summary>
    /// Consumables go to PlayerAcquireConsumable. Any other item costs m_Amount of premium currency
    /// and is added by PlayerAcquireItem; nothing happens at all when the premium property is
    /// unassigned.
    /// </summary>
    public void Purchase(CGameItem pItemRef)
    {
      if ( pItemRef.m_bIsConsumable == true)
      {
        PlayerAcquireConsumable(pItemRef);
      }
      else
      {
        if ( m_PremiumCurrencyProp != null )
        {
          IsItemAffordable(pItemRef);

          m_PremiumCurrencyProp.Value -= pItemRef.m_Amount;

          PlayerAcquireItem(pItemRef);
        }
      }
    }


    /// <summary>
    /// Only the SPEND_REAL_WORD_CURRENCY and SPEND_GAME_CURRENCY paths do anything; other paths are
    /// logged and grant nothing.
    /// </summary>
    void PlayerAcquireConsumable(CGameItem pItemRef)
    {
      Debug.Log("Consumable -> Spend:" + pItemRef.m_Amount + " Adds " + pItemRef.m_Units + " " + pItemRef.m_Type);

      switch(pItemRef.m_Path)
      {
        case CGameItem.eAcquisition.SPEND_REAL_WORD_CURRENCY:
        // A real-money item credits m_Units of premium currency, and no price is deducted here.
        if (m_PremiumCurrencyProp != null)
          m_PremiumCurrencyProp.Value += pItemRef.m_Units;
        break;

        case CGameItem.eAcquisition.SPEND_GAME_CURRENCY:
        IsItemAffordable(pItemRef);

        if (m_PremiumCurrencyProp != null)
          m_PremiumCurrencyProp.Value -= pItemRef.m_Amount;

        // The crediting step needs this array. Crafting-currency items add to an in-game property;
        // every other type becomes a normal acquisition through PlayerAcquireItem.
        if (m_InGameCurrencyProps != null)
        {
          switch(pItemRef.m_Type)
          {
            case CGameItem.eItemType.CURRENCY_CRAFTING:
            {
              // For CURRENCY_CRAFTING the index is 101 - 101 = 0, so the first in-game currency
              // property gains m_Units.
              int wrt = (int)pItemRef.m_Type - (int)CGameItem.eItemType.CURRENCY_CRAFTING;
              if( wrt < m_InGameCurrencyProps.Length )
              {
                m_InGameCurrencyProps[(int)wrt].Value += pItemRef.m_Units;
              }
            }
            break;

            default:
            PlayerAcquireItem(pItemRef);
            break;
          }
        }
        break;

        default:
        Debug.Log("COULD NOT COMPLETE PURCHASE: " + pItemRef.name + " (" + pItemRef.m_Path + ")");
        break;
      }
    }


    /// <summary>
    /// True when spending is unlimited or the premium balance is at least m_Amount: with a price of
    /// 50, a balance of 50 passes and 49 fails. An unassigned premium property logs and returns
    /// false.
    /// </summary>
    public bool IsItemAffordable(CGameItem pItemRef)
    {
      if ( m_bUnlimitedSpending == true )
      {
        return true;
      }

      if ( m_PremiumCurrencyProp != null )
      {
        if ( m_PremiumCurrencyProp.Value >= pItemRef.m_Amount)
        {
          return true;
        }
        else
        {
          Debug.Log("Insufficient IGC.Cost $" + m_PremiumCurrencyProp.Value + "Bal $" + pItemRef.m_Amount);
          return false;
        }
      }
      else
      {
        Debug.Log("Premium Currency Prop is NULL (m_PremiumCurrencyProp) - Assign in Inspector");
      }

      return false;
    }

    /// <summary>
    /// Every call appends a new owned, unequipped entry whose count starts at 0 and so equals
    /// m_Units. The item's currency property is raised by m_Units when set, but the entry is added
    /// either way.
    /// </summary>
    void PlayerAcquireItem(CGameItem pItemRef)
    {
      CPlayerItem item = new CPlayerItem();
      item.m_ItemRef = pItemRef;
      item.m_bOwn = true;
      item.m_Count += pItemRef.m_Units;

      if ( pItemRef.m_CurrencyRef != null )
      {
        pItemRef.m_CurrencyRef.Value = pItemRef.m_CurrencyRef.Value + pItemRef.m_Units;
      }
      else
      {
        Debug.Log("COULD NOT ACQUIRE ITEM: " + pItemRef.name);
      }

      m_PlayerItems.Add(item);
    }


    /// <summary>
    /// Only consumables report an amount. Real-money items read the premium balance, game-currency
    /// items read the in-game property at type minus CURRENCY_CRAFTING, and everything else returns
    /// 0.
    /// </summary>
    public int GetItemAmount(CGameItem pItemRef )
    {
      int amt = 0;

      if (pItemRef.m_bIsConsumable == true)
      {
        switch(pItemRef.m_Path)
        {
          case CGameItem.eAcquisition.SPEND_REAL_WORD_CURRENCY:
          if ( m_PremiumCurrencyProp != null )
          {
            amt = m_PremiumCurrencyProp.Value;
          }
          break;
      
          case CGameItem.eAcquisition.SPEND_GAME_CURRENCY:
          if ( m_InGameCurrencyProps != null )
          {
            int idx = (int)pItemRef.m_Type - (int)CGameItem.eItemType.CURRENCY_CRAFTING;
            if ( idx < m_InGameCurrencyProps.Length )
            {
              amt = m_InGameCurrencyProps[idx].Value;
            }
          }
          break;
        }
      }
      return amt;
    }



    //--------------------------
    // Crafting
    //--------------------------
    public void CraftThisItem(CGameItem pItem)
    {
      // Grants the crafted item, then takes 1 from each prerequisite's currency property. Neither
      // IsItCraftable nor IsPossible is called here.
      Debug.Log("CRAFTED: " + pItem);

      // INCREMENT - increase crafted item inventory
      PlayerAcquireItem(pItem);

      if (pItem.m_CraftingPath != null)
      {
        pItem.m_CraftingPath.Consume(1);  // DECREMENT
      }
    }


    /// <summary>
    /// Craftable only when every prerequisite item's currency property is above 0; for values 2 and
    /// 0 the result is false at the second item. pItem.m_CraftingPath must be set, and an empty
    /// prerequisite list gives true.
    /// </summary>
    public bool IsItCraftable(CGameItem pItem)
    {
      CCraftingPath path = pItem.m_CraftingPath;
      int pIdx = 0;
      int pLen = path.m_Prerequisites.Length;

      while (pIdx < pLen)
      {
        if ( path.m_Prerequisites[pIdx].m_Item.m_CurrencyRef.Value <= 0  )
        {
          return false;
        }

        pIdx++;
      }

      return true;
    }
  }
}
