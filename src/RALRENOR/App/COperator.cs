/*
 * One comparison in an objective's condition chain. It reads a property, tests it against an
 * integer target or for true or false, and carries the conditional that joins it to the next
 * criterion. Eval chooses its branch by the property's exact runtime type, and displayText renders
 * the target count with singular or plural wording.
 */
using System;
using System.Text;
using RALRENOR.Framework;

namespace RALRENOR.App
{
  [Serializable]
  public class COperator
  {
    public enum eOperator
    {
      EQUAL,
      NEQUAL,
      LESS,
      GREATER,
      LESS_EQUAL,
      GREATER_EQUAL,
      TRUE,
      FALSE
    }

    public enum eConditional
    {
      EVAL,     // ends evaluation
      AND,
      OR
    }

    public CBaseProperty  m_Prop;
    public eOperator      m_CompareOp;
    public int            m_Target;
    public string         m_Singular;
    public string         m_Plural;
    /// <summary>
    /// EVAL stops CObjective.Test after this criterion; AND and OR join its result to the next one.
    /// </summary>
    public eConditional   m_ConditionalOp;

    public string displayText
    {
      get
      {
        StringBuilder res = new StringBuilder(128);

        // Only a target of exactly 1 uses m_Singular. 0 and 2 both use m_Plural, so a target of 2
        // renders as "2 " followed by m_Plural.
        if (m_Target == 1)
        {
          res.AppendFormat("{0} {1}", m_Target, m_Singular);
        }
        else
        {
          res.AppendFormat("{0} {1}", m_Target, m_Plural);
        }

        return res.ToString();
      }
    }


    public bool Eval()
    {
      bool bResult = false;

      // GetType matches the exact class, so a subclass or any other property type skips both
      // branches and yields false.
      if (m_Prop.GetType() == typeof(CPropertyInt) )
      {
        int value = ((CPropertyInt)m_Prop).Value;
        // TRUE and FALSE have no case here and yield false. For example, value 5 with target 3 is
        // true for GREATER and false for LESS_EQUAL.
        switch(m_CompareOp)
        {
          case eOperator.EQUAL:
          if ( value == m_Target )
          {
            bResult = true;
          }
          break;

          case eOperator.NEQUAL:
          if ( value != m_Target )
          {
            bResult = true;
          }
          break;

          case eOperator.GREATER:
          if ( value > m_Target )
          {
            bResult = true;
          }
          break;

          case eOperator.GREATER_EQUAL:
          if ( value >= m_Target )
          {
            bResult = true;
          }
          break;

          case eOperator.LESS:
          if ( value < m_Target )
          {
            bResult = true;
          }
          break;

          case eOperator.LESS_EQUAL:
          if ( value <= m_Target )
          {
            bResult = true;
          }
          break;
        }
      }

      else if (m_Prop.GetType() == typeof(CPropertyBool) )
      {
        bool value = ((CPropertyBool)m_Prop).Value;
        // The six relational operators have no case here and yield false; m_Target is not used.
        switch(m_CompareOp)
        {
          case eOperator.TRUE:
          if ( value == true )
          {
            bResult = true;
          }
          break;

          case eOperator.FALSE:
          if ( value == false )
          {
            bResult = true;
          }
          break;
        }
      }

      return bResult;
    }

    public eConditional ConditionalOp()
    {
      return m_ConditionalOp;
    }
  }
}
