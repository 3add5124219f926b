/*
 * Serializable pair of a game item and a count, used as a recipe prerequisite.
 */
using UnityEngine;
using System;

namespace RALRENOR.App
{
  [Serializable]
  public class CCraftItem
  {
    public CGameItem  m_Item;
    public int        m_Count;
  }
}
