/*
 * Plain holder of a weapon's overall and current-level kill counts.
 */
using UnityEngine;

public class CWeaponMetrics
{
  public int   m_KillCountOverall;
  public int   m_KillCountCurrentLevel;
}
