/*
 * Makes a level object take damage from projectiles and break after a set number of counted hits.
 * The solid child colliders found at start decide whether hits count on trigger entry or on
 * trigger exit. TakeHit filters contacts by the Projectile layer and starts a short frame-counted
 * cooldown. It then plays hit effects, breaks the object, or passes the hit to an attached
 * CExplosive. The object's three settings round-trip through the string array used for saving.
 */
using UnityEngine;
using RALRENOR.Framework;
using System.Collections.Generic;

namespace RALRENOR.App
{
    [SelectionBase]
    public class CBreakable : CSavedBehaviour
    {
        [Header("CUSTOMIZABLE PROPERTIES:")]
        [Space(10)]
        public int m_HitsToDestroy;
        public bool m_BreakByExplosion;
        public bool m_StopBullet;

        [Space(10)]
        [Header("PREFAB PROPERTIES:")]
        public CGameEffect m_HitEffect;
        public CGameEffect m_DestroyEffect;
        public CScoreItem m_ScoreItemOnHit;
        public CScoreItem m_ScoreItemOnDestroy;


        /// <summary>
        /// The projectile from the latest projectile-layer hit. It is null when the hitting
        /// collider has no CProjectile among its parents.
        /// </summary>
        protected CProjectile _projectile;
        int _projectileLayer;
        /// <summary>
        /// Frames left in the hit cooldown. TakeHit sets it to 3 and Update lowers it by one per
        /// frame; any hit arriving while it is above zero is ignored.
        /// </summary>
        int _invulnerable;

        /// <summary>
        /// Solid, non-trigger colliders gathered in Start. While any remain, the object is not
        /// breakable, and hits are taken on trigger exit instead of trigger entry.
        /// </summary>
        List<Collider> _deflectors = new List<Collider>();
        public bool IsBreakable { get { return (_deflectors.Count == 0); } }

        public override string GetComponentName() {
            return "CBreakable";
        }
        /// <summary>
        /// The order must match SetValues: index 0 is the hit count, 1 the break-by-explosion flag,
        /// 2 the stop-bullet flag.
        /// </summary>
        public override string[] GetValues() {
            return new string[] {
                m_HitsToDestroy.ToString(),
                BoolToString(m_BreakByExplosion),
                BoolToString(m_StopBullet)
            };
        }
        public override void SetValues(string[] values) {
            // Throws if the array has fewer than three entries or if the first entry is not an
            // integer.
            m_HitsToDestroy   = int.Parse(values[0]);
            m_BreakByExplosion = StringToBool(values[1]);
            m_StopBullet      = StringToBool(values[2]);
        }

        void Start() {
            // GetComponentsInChildren also returns colliders on this object itself.
            Collider[] components = GetComponentsInChildren<Collider>();
            for (int i = 0, len = components.Length; i < len; ++i) {
                if (!(components[i].isTrigger)) _deflectors.Add(components[i]);
            }

            _projectileLayer = LayerMask.NameToLayer("Projectile");
        }

        /// <summary>
        /// Turns every gathered solid collider into a trigger and empties the list, which makes
        /// IsBreakable true.
        /// </summary>
        void MakeBreakable() {
            while(_deflectors.Count > 0) {
                _deflectors[0].isTrigger = true;
                _deflectors.RemoveAt(0);
            }
        }

        void OnCollisionEnter(Collision col) {
            // This is the squared relative speed, so the log threshold of 1 equals a speed of 1.
            // The hit is passed on whether or not it is logged.
            float speed = col.relativeVelocity.sqrMagnitude;
            if(speed > 1) {
                Debug.Log(name + " COLLISION: " + speed);
            }
            TakeHit(col.collider);
        }
        void OnTriggerEnter(Collider other) {
            if (IsBreakable) TakeHit(other);
        }
        void OnTriggerExit(Collider other) {
            if (!IsBreakable) TakeHit(other);
        }
        void TakeHit(Collider hitBy) {
            // The cooldown and layer checks come first, so contacts from other layers never start
            // the cooldown.
            if (_invulnerable > 0) return;
            if (hitBy.gameObject.layer != _projectileLayer) return;

            _projectile = hitBy.GetComponentInParent<CProjectile>();
            // A stopping breakable kills a non-bouncing projectile and releases at most one
            // attachment before any damage is applied.
            if(m_StopBullet && _projectile != null && !_projectile.m_BouncesOffBreakables) {
                Debug.LogWarning("STOP THAT BULLET!!!");
                _projectile.m_Dead = true;
                DetachAttachments(false);
            }

            if (_invulnerable == 0) {
                _invulnerable = 3;
                if (_projectile != null) {
                    // CExplosive is looked up only for fire-starting projectiles. A bouncing
                    // projectile therefore deals damage only when it starts fires and this object
                    // has a CExplosive, yet it still starts the cooldown.
                    CExplosive explosive = (_projectile.m_FireStarter)? GetComponent<CExplosive>() : null;
                    if (_projectile.m_BouncesOffBreakables && explosive == null) return;
                    // Example: starting at 2, a plain hit leaves 1 and plays the hit effects, and
                    // the next counted hit leaves 0 and breaks the object. A fire-starting hit on
                    // an object without CExplosive lowers the count but triggers nothing else.
                    m_HitsToDestroy--;
                    if (!_projectile.m_FireStarter) {
                        if (m_HitsToDestroy > 0) {
                            PlayHitFX();
                        } else {
                            Break(true);
                        }
                    } else if (explosive != null) {
                        // The explosive breaks instead of this object's own Break. The explosive's
                        // own stop flag decides whether the projectile dies.
                        explosive.Break(true);
                        if (explosive.m_StopBullet) {
                            _projectile.m_Dead = true;
                            DetachAttachments(false);
                        }
                    }
                }
            }
        }
        void Update() {
            if (_invulnerable > 0) _invulnerable--;
        }

        void PlayHitFX() {
            // hit effects
            if (m_HitEffect != null) m_HitEffect.Activate(transform, Vector3.zero, null);
            // hit score
            if (m_ScoreItemOnHit != null) m_ScoreItemOnHit.Collect(transform.position, CFloater.eFloaterType.POINTS);
        }

        /// <summary>
        /// Effects, score, attachment release and loot all run before the optional Destroy; passing
        /// false keeps the GameObject.
        /// </summary>
        public virtual void Break(bool destroy = true) {
            // clear the tag, so that we don't keep dropping the brains!!!
            tag = string.Empty;
            
            // destroy effects
            if (m_DestroyEffect != null) m_DestroyEffect.Activate(transform, Vector3.zero, null);
            // score
            if (m_ScoreItemOnDestroy != null) m_ScoreItemOnDestroy.Collect(transform.position, CFloater.eFloaterType.POINTS);
            DetachAttachments(false);

            // drop a loot box
            CLootCrate box = GetComponent<CLootCrate>();
            if (box != null) box.Collect();

            // self-destroy...
            if (destroy) Destroy(gameObject);
        }

        // detaches the projectile and all children that should be destroyed with the parent breakable
        void DetachAttachments(bool bShouldDestroy) {
            // Releases at most one attachment per call, searching this object and its children. A
            // drone takes precedence, and when one is found, a lodged projectile stays attached.
            CDrone drone = GetComponentInChildren<CDrone>();
            if (drone != null) {
                drone.gameObject.transform.parent = null;
                return;
            }

            CProjectile projectile = GetComponentInChildren<CProjectile>();
            if (projectile != null) {
                projectile.gameObject.transform.parent = null;
                projectile.ForceExplode();
                return;
            }
        }
    }
}
