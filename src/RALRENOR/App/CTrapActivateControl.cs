/*
 * When a collider carrying a CProjectile enters the trigger, activates the CTrap on the same
 * object, at most m_MaxActivations times. This only happens when m_bActivateWithProjectile is set.
 */
using UnityEngine;

namespace RALRENOR.App {
    public class CTrapActivateControl : MonoBehaviour
    {
        public bool m_bActivateWithProjectile = false; 
        private int m_ActivationCount; 
        public int m_MaxActivations = 1; 

        // Use this for initialization
        void Start () {
            // The counter restarts at Start. With the default limit of 1, every projectile after
            // the first does nothing.
            m_ActivationCount = 0; 
        }

        void OnTriggerEnter(Collider collider) 
        {
            if( m_bActivateWithProjectile) {
                TriggerWithProjectile(collider); 
            }
        }

        private void TriggerWithProjectile(Collider collider) {
            GameObject pObj = collider.gameObject;

            if (pObj == null)
            {
                return;
            }   

            // Colliders without a CProjectile, such as zombies or the player, are ignored.
            CProjectile pProjectile = pObj.GetComponent<CProjectile>();
            if(pProjectile == null) {
                return; 
            }   

            Debug.Log("Collider: " + pObj);

            //Activate CTrap
            if(m_ActivationCount < m_MaxActivations )
            {
                CTrap pTrap = this.GetComponent<CTrap>(); 
                if(pTrap != null) {
                    // The counter only goes up when a CTrap exists, so hits on an object without
                    // one use no activations.
                    m_ActivationCount++; 
                    pTrap.Activate();
                }
            }
        }
    }
}
