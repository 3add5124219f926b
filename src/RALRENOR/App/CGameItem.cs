/*
 * Designer asset for one item: how it is obtained (m_Path, with a price, store ID or recipe), what
 * kind it is (m_Type), and the integer property that tracks how many the player has. It also holds
 * display text and art, the units granted per acquisition, and whether the item is consumable.
 */
using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App
{
  [SerializeField]
  public class CGameItem : ScriptableObject
  {
    public enum eAcquisition
    {
      FREE,
      SPEND_REAL_WORD_CURRENCY,
      SPEND_GAME_CURRENCY,
      USE_CRAFTING,
      CURRENCY_AWARD,
      COLLECT_LOOT
    }

    /// <summary>
    /// Values are grouped in blocks with explicit starts (100 currencies, 200 arrow upgrades, 300
    /// arrows, 400 grenades, 500 shotgun ammo, 2000 weapons, 4000 wearables). Members without a
    /// value count up from the previous one.
    /// </summary>
    public enum eItemType
    {
      UNDEFINED,
      
      IAP_REAL_WORD_CURRENCY = 1,

      // Currency
      CURRENCY_PREMIER_01 = 100,
      /// <summary>
      /// Equals 101. CInventory subtracts this value from m_Type to index its in-game currency
      /// properties, so this type maps to index 0.
      /// </summary>
      CURRENCY_CRAFTING,

      // Weapon Upgrade ARROWS
      WEAPON_UPGRADE_ARROW_EXPLOSION = 200,
      WEAPON_UPGRADE_ARROW_FREEZE,

      // Items or Ability
      AMMO_ARROWS_REGULAR = 300,
      AMMO_ARROWS_FREON,
      AMMO_ARROWS_EXPLOSIVE,
      AMMO_ARROWS_FLAMING,

      AMMO_GRENADES = 400,
      AMMO_GRENADES_NAPALM,
      
      AMMO_SHOTGUN = 500,
      AMMO_SHOTGUN_SHELLS_BUCKSHOT,
      AMMO_SHOTGUN_SHELLS_FREON,

      WEAPON = 2000,
      WEAPON_CROSSBOW = 2001,
      WEAPON_SHOTGUN = 2002,
      WEAPON_GRENADES = 2003,

      WEARABLES = 4000,
      WEARABLE_CARGO_PANTS = 4001,
      WEARABLE_HOT_PANTS = 4002,
      WEARABLE_BASEBALL_CAP = 4100,
      WEARABLE_STETSON = 4101,
    }

    [Header("SPEND:", order = 1)]
    public eAcquisition     m_Path;

    // The price of the item in IGC
    public int              m_Amount;                
    public string           m_IAPItemID;
    public CCraftingPath    m_CraftingPath;

    [Header("TO GET:", order = 2)]
    public eItemType       m_Type;
    
    // Used by INVENTORY to track count of item
    public CPropertyInt     m_CurrencyRef;

    public string           m_DisplayName;
    
    [Multiline(3)]
    public string           m_WhyYouWantIt;
    /// <summary>
    /// Added to m_CurrencyRef and to the new player entry's count on each acquisition.
    /// </summary>
    public int              m_Units;
    
    [Header("PROPERTIES:", order = 2)]
    public bool             m_bIsConsumable;
    
    [Header("->Rank Locked? (-1 Not Locked)", order=3)]
    [Header("SPECS:", order = 2)]
    public int              m_XPLevel;
    
    [Header("->Store Icon:", order=4)]
    public Texture2D        m_IconArt;
    public Texture2D        m_CraftIconArt;

    [Header("->Player Material:", order=5)]
    public Material         m_AvatarMaterial;
  }
}
