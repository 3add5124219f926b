/*
 * Objective asset whose outcome is a chain of COperator criteria read left to right. Test
 * evaluates the chain and records the outcome through SetStatus, which also pushes it into an
 * optional bool property. completed reads that stored value, and Reset clears it without touching
 * the property. GetDisplayText uses m_DisplayString as a format string filled with the first
 * criteria's text. CObjectiveManager is a lazily created singleton.
 */
using System;
using UnityEngine;
using System.Text;
using RALRENOR.Framework;

namespace RALRENOR.App
{
  [Serializable]
  public class CObjective : ScriptableObject
  {
    [Header("IF (", order = 1)]
    public COperator[]      m_Criteria;

    [Header(") THEN", order = 2)]
    public string           m_DoThis;

    public bool             m_bDebugResult;
    public string           m_DebugResultString;

    public string           m_DisplayString;
    public CPropertyBool    m_ResultProperty;

    public bool completed
    {
      get
      {
        return m_bDebugResult;
      }
    }

    public void Reset()
    {
      m_bDebugResult = false;
    }

    public void SetStatus(bool bStatus)
    {
      m_bDebugResult = bStatus;
      m_DebugResultString = bStatus.ToString();

      // Notify the HUD property
      if (m_ResultProperty != null)
      {
        m_ResultProperty.Value = bStatus;
      }
    }

    /// <summary>
    /// Each result is joined to the running result by the conditional stored on the previous
    /// criterion, strictly left to right; a criterion whose own conditional is EVAL ends the chain.
    /// Example: A true with AND, B false with OR, C true with EVAL gives true AND false = false,
    /// then false OR true = true. No criteria gives false.
    /// </summary>
    public bool Test()
    {
      bool bResult = false;

      int count = m_Criteria.Length;
      COperator.eConditional  eCondOp = COperator.eConditional.EVAL;

      for (int i=0; i<count; i++)
      {
        bool bConditional = m_Criteria[i].Eval();

        if (i==0)
        {
          // Setup initial results for comparison
        }
        else if (eCondOp == COperator.eConditional.OR)
        {
          if (bResult == true)
            bConditional = true;
        }
        else if (eCondOp == COperator.eConditional.AND)
        {
          if (bResult == true && bConditional == true)
          {
            bConditional = true;
          }
          else
          {
            bConditional = false;
          }
        }


        bResult = bConditional;
        // Read after combining, so this criterion's conditional applies to the next one.
        eCondOp = m_Criteria[i].ConditionalOp();
        if (eCondOp == COperator.eConditional.EVAL)
        {
          // we're done
          break;
        }
      }

      SetStatus(bResult);

      return bResult;
    }

    public string GetDisplayText()
    {
      StringBuilder   pResult = new StringBuilder(128);

      int count = m_Criteria.Length;
      // One or two criteria fill {0} and {1}. Any other count, including zero, appends
      // m_DisplayString unformatted.
      switch(count)
      {
        case 1:
        pResult.AppendFormat(m_DisplayString, m_Criteria[0].displayText);
        break;

        case 2:
        pResult.AppendFormat(m_DisplayString, m_Criteria[0].displayText, m_Criteria[1].displayText);
        break;

        default:
        pResult.Append(m_DisplayString);
        break;
      }
      return pResult.ToString();
    }
  }


  /// <summary>
  /// CLASS to manage list of objectives
  /// </summary>
  public class CObjectiveManager
  {
    private static CObjectiveManager m_Instance;

    public static CObjectiveManager instance
    { 
      get 
      {
        if (m_Instance == null)
        {
          m_Instance = new CObjectiveManager();
        }
        return m_Instance;
      }
    }
  }
}
