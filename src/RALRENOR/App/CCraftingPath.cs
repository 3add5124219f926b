/*
 * Recipe asset listing the required items with their counts and the item they produce. IsPossible
 * asks the inventory singleton about each prerequisite. Consume lowers each prerequisite item's
 * currency property by a given amount; CInventory.CraftThisItem calls it with 1 after granting the
 * result.
 */
using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App
{
  [SerializeField]
  public class CCraftingPath : ScriptableObject
  {    
    [Header("Items for this Crafting", order = 1)]
    public CCraftItem[]   m_Prerequisites;

    [Header("Crafted Item:", order = 2)]
    public CGameItem      m_Result;


    /// <summary>
    /// Determines whether this recipe is possible based upon items owned.
    /// </summary>
    /// <returns><c>true</c> if this instance is possible; otherwise, <c>false</c>.</returns>
    public bool IsPossible()
    {
      bool    craftable = true;
      for (int i=0; i < m_Prerequisites.Length; i++)
      {
        int   ownedCount;

        if (CInventory.instance.DoesPlayerOwnItem(m_Prerequisites[i].m_Item, out ownedCount ))
        {
          continue;
        }

        if (ownedCount < m_Prerequisites[i].m_Count)
        {
          Debug.Log("Recipe Needs:" + m_Prerequisites[i].m_Count + " " + m_Prerequisites[i].m_Item + " But only have:" + ownedCount);
          craftable = false;
          // The first shortfall ends the loop, so at most one missing item is logged per call.
          break;
        }
      }
      return craftable;
    }


    public void Consume(int delta)
    {
      for (int i=0; i < m_Prerequisites.Length; i++)
      {
        m_Prerequisites[i].m_Item.m_CurrencyRef.Value -= delta;
      }
    }
  }
}
