/*
 * Effect asset that spawns a visual prefab and an audio prefab at a source transform and returns
 * both in an FXInstance, leaving a field null when its prefab is unset. The visual comes from
 * CFX_SpawnSystem.GetNextObject unless m_bNeedsToBeInstantiated is true, in which case it is
 * cloned. The audio prefab is always cloned.
 */
using UnityEngine;

namespace RALRENOR.App
{
  [SerializeField]
  public class CGameEffect : ScriptableObject
  {
    public class FXInstance
    {
      public GameObject m_VFX;
      public GameObject m_SFX;
    }

    [Header("Prefab Link to the Visual FX when this Object is Instantiated", order=1)]
    public bool     m_bNeedsToBeInstantiated;
    public GameObject   m_VFXPrefab;

    [Header("Prefab Link to the Audio FX when this Object is Instantiated", order=2)]
    public GameObject   m_SFXPrefab;

    public CGameEffect.FXInstance Activate(Transform srcTrans, Vector3 delta, Transform dir = null)
    {
      CGameEffect.FXInstance  fxInstance = new CGameEffect.FXInstance();

      // Instantiate the VFX
      if (m_VFXPrefab != null)
      {
        if (m_bNeedsToBeInstantiated == false)
        {
          fxInstance.m_VFX = CFX_SpawnSystem.GetNextObject(m_VFXPrefab, true);
        }
        else
        {
          fxInstance.m_VFX = Instantiate(m_VFXPrefab) as GameObject;
        }
        fxInstance.m_VFX.transform.position = srcTrans.position + delta;
        // With dir, dir's local Euler angles are added to the visual's current rotation rather
        // than replacing it; without dir, the source's world rotation is copied.
        if (dir)
        {
          // Accumulate Transform
          fxInstance.m_VFX.transform.localEulerAngles += dir.localEulerAngles;
        }
        else
        {
          fxInstance.m_VFX.transform.eulerAngles = srcTrans.eulerAngles;
        }
      }

      // Instantiate the SFX
      if (m_SFXPrefab != null)
      {        
        fxInstance.m_SFX = Instantiate(m_SFXPrefab) as GameObject;
      }

      return fxInstance;
    }
  }
}
