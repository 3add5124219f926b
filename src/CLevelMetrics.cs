/*
 * Plain holder of per-level times, scores and counts of destroyed props, shots, civilians saved
 * and trap kills.
 */
using UnityEngine;

public class CLevelMetrics
{
  public float m_TimeOnLevel;
  public float m_BestTime;
  public float m_CurrentTime; // in game. Not timestamp
  public int   m_DestroyedPropsCount;
  public int   m_RoundsFiredCount;
  public int   m_SavedCivilians;
  public int   m_Score;
  public int   m_BestScore;
  public int   m_TrapKillCount;
}
