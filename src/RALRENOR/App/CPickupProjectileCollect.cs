/*
 * Collects the pickup on the same object when a collider carrying a CProjectile enters its
 * trigger.
 */
using UnityEngine;

namespace RALRENOR.App
{
  public class CPickupProjectileCollect : MonoBehaviour
  {
    public CPickupProjectileCollect()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnTriggerEnter(Collider collider)
    {
      GameObject go = collider.gameObject;
      if (go != null)
      {
        CProjectile projectile = go.GetComponent<CProjectile>();
        if (projectile != null)
        {
          Debug.Log("Collider: " + go);
          CPickup tryCollect = this.GetComponent<CPickup>();

          if (tryCollect != null)
          {
            // Collect destroys the object afterwards because this component is present.
            tryCollect.Collect();
          }
        }
      }
    }
  }
}
