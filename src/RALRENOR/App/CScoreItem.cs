/*
 * Asset describing a pickup's award: points added to game scoring and a currency amount added to
 * an integer property, each shown as a floater at the given position.
 */
using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App
{
  [SerializeField]
  public class CScoreItem : ScriptableObject
  {
    [System.Serializable]
    public class CPickupItem
    {
      public CGameItem m_ItemAward;
      public int       m_ItemAwardAmount;
    }

    [Header("Points Scored:", order = 1)]
    public int m_Value;

    [Space(10)]
    [Header("Currency Award:", order = 2)]
    public CPropertyInt m_Currency;
    public int          m_CurrencyAward;
    public CFloater.eFloaterType m_CurrencyType;

    public CScoreItem()
    {
    }
    
    public void Collect(Vector3 worldPos, CFloater.eFloaterType type = CFloater.eFloaterType.POINTS)
    {
      // A value of zero or below skips that award and its floater.
      if (m_Value > 0)
      {
        CServices.Instance.gameManager.scoring.AddPoints(m_Value);
        CFloaterManager.CreateFloater(worldPos, type, m_Value);
      }

      if (m_CurrencyAward > 0)
      {
        if (m_Currency != null)
        {
          m_Currency.Value += m_CurrencyAward;
        }
        else
        {
          // The currency floater below still appears when this error is logged.
          Debug.LogError(this.name + " cannot award currency without Currency property set!");
        }
        CFloaterManager.CreateFloater(worldPos, m_CurrencyType, m_CurrencyAward);
      }
    }
  }
}
