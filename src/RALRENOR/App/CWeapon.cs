using UnityEngine;
using System;
using System.Collections.Generic;
using RALRENOR.Framework;

namespace RALRENOR.App
{
    /**
     * <b>Description</b><p>Defines all weapon controls and ammunition allowed to be fired.</p>
     */
    [Serializable]
    public class CWeapon : ScriptableObject
    {
        /// <summary>
        /// Used strictly for UI display and may not be valid. 
        /// </summary>
        public string m_DisplayName;
        /// <summary>
        /// Maximum fire rate of a weapon. 
        /// </summary>
        public float m_RateOfFire;
        /// <summary>
        /// Reload speed of the weapon. 
        /// </summary>
        public float m_ReloadRate;
        /// <summary>
        /// An internal flag to determine what ammo to use when loading the gun and firing. 
        /// </summary>
        public int m_AmmoSelector;
        /// <summary>
        /// What ammo is allowed to be used with our firearm. Each piece of ammo has it's own clip. 
        /// </summary>
        [Header("OUR MUNITIONS (Ammo) Currently Held")]
        public CMunitions[] m_Munitions;

        /// <summary>
        /// The selector begins on the first munitions from the start of the level. 
        /// </summary>
        public void OnEnable()
        {
            m_AmmoSelector = 0;
        }

        /// <summary>
        /// Fires one round of the selected munition as a fan of m_Projectiles, adding each
        /// projectile to pProjectiles. Returns the last spawned object, or null when out of rounds;
        /// the round is spent before spawning.
        /// </summary>
        public GameObject FireRound(Vector3 pos, Vector3 tgt, List<CProjectile> pProjectiles) {  
            

            Vector3 normalizedMuzzleVelocity = tgt - pos;
            normalizedMuzzleVelocity.Normalize();
            // m_AmmoSelector must index into m_Munitions, and with an empty array this throws.
            CMunitions pMunitions = m_Munitions[m_AmmoSelector];

            if(pMunitions.m_Rounds <= 0)
                return null;
            
            pMunitions.m_Rounds --;

            GameObject go = null;
            float angleBetweenProjectiles = 0;

            CAmmo pTheAmmo = m_Munitions[m_AmmoSelector].m_Ammo;

            // Step between neighbours, for example a 30 degree spread with 4 projectiles gives 10
            // degrees. A single projectile gets step 0 and flies straight at tgt.
            if (pTheAmmo.m_Projectiles > 1)
            {
                angleBetweenProjectiles = pTheAmmo.m_AngleOfSpread / (pTheAmmo.m_Projectiles - 1);
            }
            Quaternion qt;

            // XY orientation spreads around Z and locks Z movement; otherwise the spread is around
            // Y on the XZ plane with Y locked.
            bool orientXY = CLevelDesigner.OrientXY ;
            Vector3 spreadOrientation = (orientXY ? Vector3.forward : Vector3.up); 

            // The fan starts at step*(count-1)/2 before the aim, e.g. 4 projectiles at 10 degrees
            // fly at -15, -5, +5 and +15, centred on the aim.
            qt = Quaternion.AngleAxis(-angleBetweenProjectiles * (pTheAmmo.m_Projectiles - 1) * 0.5f, spreadOrientation );
            
            normalizedMuzzleVelocity = qt * normalizedMuzzleVelocity;  // rotate to start
            
            qt = Quaternion.AngleAxis(angleBetweenProjectiles, spreadOrientation); // the rotation we'll be using to spread projectiles

            for (int i = 0; i < pTheAmmo.m_Projectiles; i++)
            {
                // The pool is looked up by prefab name, so the prefab's name must match the pooled
                // type.
                go = RALRENOR.Framework.ObjectPool.instance.GetObjectForType(pTheAmmo.m_ProjectilePrefab.name, pos, Quaternion.identity, false); 

                if(orientXY) {
                    go.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ| RigidbodyConstraints.FreezeRotation ; 
                } else {
                    go.rigidbody.constraints = RigidbodyConstraints.FreezePositionY| RigidbodyConstraints.FreezeRotation ; 
                }


                CProjectile proj = go.GetComponent<CProjectile>();

                proj.Fired(pTheAmmo, normalizedMuzzleVelocity, tgt);

                pProjectiles.Add( proj.GetComponent<CProjectile>() ); 

                normalizedMuzzleVelocity = qt * normalizedMuzzleVelocity;
            }

            return go;
        }
    }
}
