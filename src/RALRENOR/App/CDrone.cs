/*
 * Drone carried by a projectile that sticks to what it hits and becomes a turret. Enabling it
 * marks it in flight and registers it as CWeaponControl.m_Drone, which blocks firing until
 * OnRicochet ends the flight; RotateTurret then turns the turret to the aim angle CWeaponControl
 * computes.
 */
using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App
{
	public class CDrone : MonoBehaviour 
	{
        [System.Serializable]
        public enum Axis
        {
            X,
            Y,
            Z,
        }

        public Transform        m_MountedTurret;

		public	Transform		m_TurretRotator;
		
		public	Axis			m_TurretRotationAxis;

        private CProjectile _projectile;

        private bool _inFlight;
		
        public bool InFlight { get { return _inFlight; } }
		
		protected void OnEnable()
		{
            _inFlight = true;
            _projectile = GetComponentInParent<CProjectile>();
            // Once registered, CWeaponControl shows the walkie-talkie, uses aim style 2 and aims
            // from the turret.
            CWeaponControl weaponControl = FindObjectOfType<CWeaponControl>();
            if (weaponControl!=null)
            {
                weaponControl.m_Drone = this;
            }
        }

        public void OnRicochet( RaycastHit hit )
        {
            _inFlight = false;

            Transform surface;
            // A moving non-kinematic rigidbody becomes the parent so the drone rides along with
            // it; otherwise the collider's parent is used, and a null parent leaves the drone at
            // the scene root.
            Rigidbody rb = hit.collider.GetComponentInParent<Rigidbody>();
            if (rb != null && !rb.isKinematic)
            {
                surface = rb.transform;
            }
            else
            {
                surface = hit.collider.transform.parent;
            }
            transform.SetParent(surface);
			
            _projectile.m_Dead = true;
			
			// Make our drone face the out direction of the normal
            Vector3 normal = hit.normal;
            // A normal of (0,1) gives 90 degrees and (-1,0) gives 180; only Z is set.
            float angle = Mathf.Atan2(normal.y,normal.x) * Mathf.Rad2Deg;
			
            transform.eulerAngles = new Vector3( 0, 0, angle );
            
            m_MountedTurret.gameObject.SetActive(true);
        }
		
        public void RotateTurret( float angle )
        {
			// An aim angle of 90 maps to 0 on the chosen axis.
			angle -= 90f;
            Vector3 euler = m_TurretRotator.eulerAngles;
            switch (m_TurretRotationAxis)
            {
                case Axis.X:
                    euler.x = angle;
                    break;
                case Axis.Y:
                    euler.y = angle;
                    break;
                case Axis.Z:
                    euler.z = angle;
                    break;
                default:
                    break;
            }
            m_TurretRotator.eulerAngles = euler;
        }
    }
}
