/*
 * Holds a set of objectives; Test evaluates each one, which also updates its stored status and its
 * optional result property.
 */
using UnityEngine;
using RALRENOR.App;
using RALRENOR.Framework;

namespace RALRENOR.App
{
  public class CDebugObjectives : MonoBehaviour
  {
    public CObjective[] m_Objectives;


    public CDebugObjectives()
    {
    }

    void Start ()
    {
    }
	
    void Update ()
    {
    }


    public void Test()
    {
      foreach(CObjective objective in m_Objectives)
      {
        objective.Test();
      }
    }
  }
}
