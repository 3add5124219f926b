/*
 * Asset holding one float, m_NPCDamage, editable in the inspector.
 */
using UnityEngine;

namespace RALRENOR.App
{
  public class CDamageData : ScriptableObject
  {
    [SerializeField]
    public float m_NPCDamage;
  }
}
