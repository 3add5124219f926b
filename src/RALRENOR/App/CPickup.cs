/*
 * Collectible that, when collected, applies its score item at its position and plays its effect.
 * Start collects at once when a magnet component is attached. Collect destroys the object only
 * when a projectile-collect component is present.
 */
using UnityEngine;

namespace RALRENOR.App
{
  public class CPickup : MonoBehaviour
  {
    public string         m_Id;

    // what does it do when collected
    public CScoreItem     m_ScoreItem;
    public CGameEffect    m_SFXItem;

    public CPickup()
    {
    }

    void Start ()
    {
      if ( this.GetComponent<CPickupMagnetCollect>() != null )
      {
        Collect();
      }
    }

    public void Collect()
    {
      Debug.Log("Collected:" + m_Id);

      if (m_ScoreItem != null)
      {
        m_ScoreItem.Collect(transform.localPosition);
      }

      if (m_SFXItem != null)
      {
        // The effect appears one unit above the pickup.
        m_SFXItem.Activate(transform, Vector3.up);
      }

      if ( this.GetComponent<CPickupProjectileCollect>() != null )
      {
        Remove();
      }
    }

    void Remove()
    {
      Destroy(this.gameObject);
    }

    void Update ()
    {
    }
  }
}
