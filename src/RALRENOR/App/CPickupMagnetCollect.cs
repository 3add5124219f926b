/*
 * Moves a pickup toward the player each frame and destroys it once it is within one unit.
 */
using UnityEngine;

namespace RALRENOR.App
{
  public class CPickupMagnetCollect : MonoBehaviour
  {
    private Transform m_Target;
    private float m_Speed;
    private Vector3 m_Dir;

    public CPickupMagnetCollect()
    {
    }

    void Start()
    {      
      m_Target = RALRENOR.Framework.CServices.Instance.avatarManager.GetPlayer().transform;
      m_Speed = 0;
      // The direction is fixed here, so later player movement does not steer the pickup.
      m_Dir = m_Target.localPosition - transform.localPosition;
      m_Dir.Normalize();
    }

    void Update()
    {
      // Speed grows by 0.01 per frame and caps at 0.5 units per frame after 50 frames.
      m_Speed += 0.01f;
      m_Speed = Mathf.Clamp(m_Speed, 0.0f, 0.5f);
      transform.localPosition += m_Dir * m_Speed;

      Vector3 diff = m_Target.localPosition - transform.localPosition;
      if( diff.sqrMagnitude < 1.0f )
      {
        // For now just remove it:
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
      }
    }
  }
}
