/*
 * Lets parts of a zombie be shot off. Start attaches a collision relay to each limb's joint
 * object. A projectile leaving a limb's trigger then detaches that limb, and the zombie either
 * dies (vital limb) or is told it lost a limb. DetachLimb does the work: it hides the attached
 * mesh, releases the severed copy as a physics ragdoll, drops a bonus and nulls the limb's slot in
 * m_Limbs, so every lookup skips detached limbs. It also sets the zombie's _invulnerable counter
 * to 3, and triggerExit ignores hits while that counter is above zero. Other scripts call
 * DetachAll, DetachNonVital, DetachWhenDead or DetachLimb by ID to force detachment.
 */
using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App
{
//---------------------------------------------------------------------------
public class CDetachable : MonoBehaviour
{
    /// <summary>
    /// Pairs the visible attached mesh with a hidden Severed object that replaces it on detachment.
    /// Collisions is filled in at Start.
    /// </summary>
    [System.Serializable]
    public class Limb
    {
        public Renderer                   Mesh;     // Mesh to hide when detached
        public CharacterJoint             Joint;
        public Transform                  Severed;
        public CScoreItem                 Bonus;
        public CGameEffect                Effect;
        public bool                       IsVital;
        public bool                       DetachWhenDead;
        public bool                       Invulnerable;
        [HideInInspector]
        public CCollisionDelegate         Collisions;
        [HideInInspector]
        public bool                       IsDetached;
        
        public string ID { get { return GetID(Mesh.name); } }
        
        /// <summary>
        /// Drops the text before the first '_' and joins the rest with no separator, so
        /// "Zombie_Left_Arm" gives "LeftArm". A name without '_' gives an empty ID, and null gives
        /// "--".
        /// </summary>
        public static string GetID(string MeshName) {
            if (MeshName == null) {
                return "--";
            }
            string[] parts = MeshName.Split ('_');
            parts[0] = string.Empty;
            return string.Join(string.Empty, parts);
        }

        ~Limb() {
            Collisions?.onTriggerEnter = null;
            Collisions?.onTriggerExit = null;
        }
    }
    
    public bool      m_NonVitalLimbsFirst;
    public Limb[]    m_Limbs;
    
    CZombieController _zombie;

///----------------------------------------------------------
void Start ()
{
    _zombie = GetComponent<CZombieController>();
    // Limbs without a Joint get no relay, so they can only be detached through the public methods.
    foreach (Limb limb in m_Limbs)
    {
        if (limb.Joint != null)
        {
            CCollisionDelegate collisions = limb.Joint.gameObject.GetComponent<CCollisionDelegate>();
            if (collisions == null) {
                collisions = limb.Joint.gameObject.AddComponent<CCollisionDelegate>();
            }
            collisions.onTriggerEnter += triggerEnter;
            // The lambda captures this iteration's limb, so each relay reports exit hits for its
            // own limb.
            collisions.onTriggerExit  += (other) => { triggerExit(other, limb); };
            limb.Collisions = collisions;
        }
    }
}

///----------------------------------------------------------
void triggerEnter(Collider other) {
    // Only colliders tagged ZombieKiller are forwarded to the zombie's own trigger handling, and
    // the limb is not involved.
    if (other.gameObject.tag == "ZombieKiller") {
        _zombie.OnTriggerEnter(other);
    }
}

///----------------------------------------------------------
void triggerExit(Collider other, Limb limb) {
    // Limb hits are ignored while the counter set by DetachLimb is still running, so one shot
    // cannot sever several limbs.
    if (_zombie._invulnerable > 0) {
        return;
    }
    
    if (_zombie.m_IsDead) {
        Debug.Log ("ZOMBIE ALREADY DEAD");
        return;
    }
    
    CProjectile bullet = other.gameObject.GetComponentInParent<CProjectile>();
    if (bullet != null)
    {
        // The hit effect plays even when the limb cannot be detached.
        if (limb.Effect != null) {
            limb.Effect.Activate(limb.Severed, Vector3.zero);
        }

        // Invulnerable limbs and bouncing projectiles only produce the effect.
        if (!limb.Invulnerable && !bullet.m_BouncesOffBreakables && _zombie != null)
        {
            // The returned limb may be a non-vital substitute when m_NonVitalLimbsFirst is set, so
            // the vital check below tests the limb that was actually removed.
            limb = DetachLimb(limb, bullet.GetVelocity());
            if (limb.IsVital)
            {
                // The death impulse is the bullet velocity scaled by a random factor between 0 and
                // 0.3.
                _zombie.Die(
                  bullet.GetVelocity() * Random.Range (0, .3f),
                  bullet.transform.position,
                  true);
                if (_zombie.m_AbsorbBullets) {
                    bullet.m_Dead = true;
                }
            }
            else
            {
                _zombie.LimbLost();
            }
        }
    }
}

//---------------------------------------------------------------------------
[AdvancedInspector.Inspect(Priority=2)]
public void DetachAll ()
{
    if (Application.isPlaying) {
        // Substitution is turned off for the loop so each limb is detached itself rather than
        // redirected, and the setting is restored afterwards.
        bool oldNonVital = m_NonVitalLimbsFirst;
        m_NonVitalLimbsFirst = false;
        for (int i=0;i<m_Limbs.Length; ++i) {
            Limb limb = m_Limbs[i];
            if (limb != null) {
                DetachLimb (limb);
            }
        }
        m_NonVitalLimbsFirst = oldNonVital;
    }
}

//---------------------------------------------------------------------------
public bool DetachNonVital (Vector3 force)
{
    // Picks the first remaining limb that is neither vital nor invulnerable, and returns false
    // when none is left.
    Limb limb = NonVitalLimb();
    if (limb != null) {
        DetachLimb (limb, force);
        return true;
    }
    return false;
}

//--------------------------------------------------------------------------
public void Clear ()
{
    // Removes the relays and empties the slots without hiding meshes or releasing severed parts,
    // so nothing can be detached afterwards.
    for (int i=0;i<m_Limbs.Length; ++i) {
        Limb limb = m_Limbs[i];
        if (limb != null) {
            Destroy(limb.Collisions);
            m_Limbs[i] = null;
        }
    }
}

//---------------------------------------------------------------------------
Limb NonVitalLimb()
{
    for (int i=0; i<m_Limbs.Length; ++i) {
        Limb limb = m_Limbs[i];
        if (limb != null && !limb.IsVital && !limb.Invulnerable) {
            return limb;
        }
    }
    return null;
}

//---------------------------------------------------------------------------
public void DetachWhenDead ()
{
  for (int i=0;i<m_Limbs.Length; ++i) {
    Limb limb = m_Limbs[i];
    if (limb != null && limb.DetachWhenDead) {
      DetachLimb (limb);
    }
  }
}

//---------------------------------------------------------------------------
Limb DetachLimb (Limb limb, Vector3? force=null)
{
    // A vital limb is swapped for the first available non-vital one while any remain, and the
    // substitute's effect plays as well. For example, a head shot takes an arm first.
    if (limb.IsVital && m_NonVitalLimbsFirst) {
        Limb subLimb = NonVitalLimb();
        if (subLimb != null) {
            limb = subLimb;
            if (limb.Effect != null) {
                limb.Effect.Activate(limb.Severed, Vector3.zero);
            }
        }
    }
    
    if (limb.Mesh == null) {
        Debug.LogError ("Missing Mesh parameter in detachable limb on " + transform.name);
    }
    
    limb.Mesh.gameObject.SetActive(false);
    
    // Disable detatchable:
    if (limb.Joint != null) {
        limb.Joint.gameObject.SetActive(false);
    }
        
    // Enable undetachable limb:
    if (limb.Severed != null) {
        // The severed part is moved to this object's parent so it no longer follows the zombie's
        // transform.
        limb.Severed.SetParent(transform.parent);
        limb.Severed.gameObject.SetActive(true);
    
        // Disable kinematics to ragdoll
        Rigidbody[] rbs = limb.Severed.GetComponentsInChildren<Rigidbody>();
        for (int i=0; i<rbs.Length; ++i) {
            rbs[i].isKinematic = false;
            // Without a force the parts just fall as a ragdoll. Otherwise every rigidbody under
            // the severed part gets the same impulse.
            if (force != null) {
                rbs[i].AddForce (force.Value, ForceMode.Impulse);
            }
        }
        
        // DROP A BONUS:
        if (limb.Bonus != null) {
			limb.Bonus.Collect(limb.Severed.position, limb.Bonus.m_CurrencyType);
        }
    }
    
    Debug.Log (limb.ID + " DETACHED!");

    // Clearing the slot is what marks the limb as detached for NonVitalLimb, DetachAll and the ID
    // lookup.
    for(int i=0;i<m_Limbs.Length; ++i) {
        if (limb == m_Limbs[i]) {
            m_Limbs[i] = null;
        }
    }
    
    Destroy(limb.Collisions);

    // The zombie counts this value down, and triggerExit skips limb hits until it reaches zero.
    _zombie._invulnerable = 3; // Pause hit collider for a little while

    return limb;
}

///---------------------------------------------------------------------------
public bool DetachLimb (string id, Vector3? force=null)
{
    // Returns after the first match, so if two limbs share an ID only the first listed one is
    // detached.
    for (int i=0; i<m_Limbs.Length; ++i) {
        Limb limb = m_Limbs[i];
        if (limb != null && limb.ID == id) {
            DetachLimb(limb, force);
            return true;
        }
    }
    return false;
}

///----------------------------------------------------------
}
///----------------------------------------------------------
}
