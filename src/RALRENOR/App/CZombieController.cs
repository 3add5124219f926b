/*
 * Base zombie behaviour. It tracks health and projectile damage, slows its animator while frozen,
 * and on death spawns effects, awards score and reports analytics and metrics. It then hands the
 * body to physics as a ragdoll and removes itself. When the rigidbody sits on a child, Awake adds
 * a collision delegate there so trigger events still reach this component. Damage flows from
 * OnTriggerEnter to OnTriggerExit to TakeHit to Die, with _invulnerable frame counts spacing hits,
 * and Update counts those down and starts the ragdoll once m_IsDead is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RALRENOR.Framework;
using UnityEngine;

namespace RALRENOR.App
{
    [SelectionBase]
    public class CZombieController : CSavedBehaviour
    {
        [HideInInspector]
        public bool m_IsDead;

        [Space(10)]
        [Header("PREFAB PROPERTIES:")]
        [Tooltip("Health points this Zombie starts out with")]
        public float m_Health;
        /// <summary>
        /// Health left; Awake sets it to m_Health and each counted hit removes one.
        /// </summary>
        public float _currentHealth;
        protected Rigidbody _rigidbody;
        protected Animator _animator;
        protected CProjectile _projectileRef;
        [HideInInspector]
        public int _invulnerable;
        protected CCollisionDelegate _collisionDelegate;
        [Tooltip("Bullets that hit this zombie will be destroyed, whether the Zombie dies or not")]
        public bool m_AbsorbBullets;

        [Tooltip("Delay Ragdoll effect to allow animation to complete")]
        public float m_DelayRagdoll;

        public CGameEffect m_ArrowHitFXPrefab;
        public CGameEffect m_ZombieSplatFXPrefab;
        public CGameEffect m_ZombieInstakillFXPrefab;
        public Animator m_ZombieFreezeEffect;
        public CScoreItem m_ScoreItemOnKill;
        public CScoreItem m_ScoreItemOnHit;

        protected bool _isFrozen;
        protected bool _isRagdoll;
        private float _freezeTime;

        protected float _animatorSpeed;
        protected CDetachable _detachable;

        protected Vector2 _bulletVelocity = Vector2.zero;
        protected Vector2 _bulletHitPos = Vector2.zero;
        /// <summary>
        /// A 0..1 multiplier on animator speed here and on walking speed in CWalkingZombie;
        /// freezing shrinks it and recovery grows it back.
        /// </summary>
        protected float _frozenSpeed = 1.0f;


        public override string GetComponentName()
        {
            return null;
        }

        // If this object doesn't need loading, these functions do not need to be defined
        public override string[] GetValues()
        {
            return new string[] { };
        }

        public override void SetValues(string[] values)
        {
        }


        protected virtual void Awake()
        {
            _rigidbody = GetComponentInChildren<Rigidbody>();
            // The delegate is added only when the rigidbody is on a child, only in play mode, and
            // only once, so a second Awake call, such as the one CWalkingZombie.SetValues makes,
            // does not subscribe twice.
            if (_rigidbody.transform != transform && Application.isPlaying &&
                _collisionDelegate == null)
            {
                _collisionDelegate = _rigidbody.gameObject.AddComponent<CCollisionDelegate>();
                _collisionDelegate.onTriggerEnter += OnTriggerEnter;
                _collisionDelegate.onTriggerExit += OnTriggerExit;
            }

            _animator = GetComponentInChildren<Animator>();
            // A random base animator speed from 0.75 to 1.25, which Update multiplies by
            // _frozenSpeed.
            _animatorSpeed = UnityEngine.Random.Range(0.75f, 1.25f);

            _detachable = GetComponentInChildren<CDetachable>();

            _currentHealth = m_Health;
        }

        protected virtual void OnDestroy()
        {
            if (_collisionDelegate != null)
            {
                _collisionDelegate.onTriggerEnter -= OnTriggerEnter;
                _collisionDelegate.onTriggerExit	-= OnTriggerExit;
            }
        }

        public virtual void OnTriggerEnter(Collider other)
        {
            if (_invulnerable > 0 || m_IsDead)
            {
                return;
            }

            if (!m_IsDead)
            {
                // A "ZombieKiller"-tagged collider kills at once with no ragdoll delay; any other
                // collider is handled as a projectile contact right on entry.
                if (other.gameObject.tag == "ZombieKiller")
                {
                    m_DelayRagdoll = 0.0f;
                    Die(false, DeathBy.PROJECTILE);
                }
                else
                {
                    OnTriggerExit(other);
                }
            }
        }

        protected virtual void OnTriggerExit(Collider other)
        {
            if (_invulnerable > 0 || m_IsDead)
            {
                return;
            }

            // Kept in _projectileRef because TakeHit and Die read its velocity, position, kill
            // flag and ammo.
            _projectileRef = other.gameObject.GetComponent<CProjectile>();
            if (_projectileRef != null)
            {
                // Projectiles that bounce off zombies deal no damage but can still freeze.
                if (!_projectileRef.m_BouncesOffZombies)
                {
                    TakeHit();
                    if (m_AbsorbBullets)
                    {
                        _projectileRef.m_Dead = true;

                    }
                }

                if (_projectileRef.m_FreezeTime > 0)
                {
                    Freeze(_projectileRef.m_FreezeTime);
                }
            }
        }

        public virtual void TakeHit()
        {
            if (CRequired.Lookup<CGameManager>().IsPaused) return;

            _animator.SetBool("hit", true);
            Debug.Log("Zombie Hit");

            if (_detachable != null && _detachable.m_NonVitalLimbsFirst == true)
            {
                CDetachable detachable = GetComponentInChildren<CDetachable>();
                if (detachable != null)
                {
                    // With m_NonVitalLimbsFirst, a hit that detaches a non-vital part costs one
                    // health and returns before the death check below.
                    bool bDetached = detachable.DetachNonVital(_projectileRef.GetVelocity());
                    if (bDetached)
                    {
                        Debug.Log("Detaching Accessory!");
                        // Invulnerability lasts 10 frames at normal time scale and more in slow
                        // motion, so time scale 0.5 gives 20 frames.
                        _invulnerable = Mathf.CeilToInt(10 / Time.timeScale);
                        Debug.Log("Set Invulnerable->" + _invulnerable);
                        _currentHealth--;
                        return;
                    }
                }
            }


            // Health drops by one here, and a frozen zombie dies from any counted hit, even with
            // health 3 left.
            if ((_currentHealth -= 1) <= 0 || (_freezeTime > 0))
            {
                _freezeTime = 0;
                Debug.Log("TakeHit->Die");
                // The projectile's kill-on-contact flag is passed as detachAll.
                Die(_projectileRef.GetVelocity(), _projectileRef.transform.position, _projectileRef.m_KillOnContact, false);
                if (m_ZombieSplatFXPrefab != null) m_ZombieSplatFXPrefab.Activate(_animator.transform, new Vector3(0, 0, 0));
            }
            else
            {
                m_ScoreItemOnHit.Collect(_animator.transform.localPosition, CFloater.eFloaterType.BRAINS);
            }

            Debug.Log("TakeHit->Invulnerable");
            _invulnerable = Mathf.CeilToInt(10 / Time.timeScale);
        }

        public void InstaKill()
        {
            //Instant Kill
            if (m_ZombieInstakillFXPrefab != null)
            {
                m_ZombieInstakillFXPrefab.Activate(_animator.transform, new Vector3(0, 0, 0));
            }

            // Only marks the death; Update then starts the ragdoll, without the score, analytics
            // or metrics that Die gives.
            m_IsDead = true;
        }

        public void LimbLost()
        {
            _animator.SetBool("hit", true);
        }

        /// <summary>
        /// A vital shot cancels the ragdoll delay, and the impact and hit position are kept for the
        /// push applied in Ragdoll.
        /// </summary>
        public virtual void Die(Vector2 impact, Vector2 pos, bool detachAll = false, bool vitalShot = false)
        {
            if (vitalShot)
            {
                m_DelayRagdoll = 0;
            }
            _bulletVelocity = impact;
            _bulletHitPos = pos;
            Die(detachAll, DeathBy.PROJECTILE);
        }

        public virtual void Die(bool detachAll = false, DeathBy deathBy = DeathBy.PROJECTILE)
        {
            // Deaths are ignored while the game is paused, and a second Die on a dead zombie only
            // logs.
            if (CRequired.Lookup<CGameManager>().IsPaused) return;

            if (m_IsDead)
            {
                Debug.Log("ZOMBIE ALREADY DEAD!");
                return;
            }

            Debug.Log("ZOMBIE DIED - " + ((detachAll == false) ? "no detach" : "Detach All"));
            if (m_ZombieSplatFXPrefab != null) m_ZombieSplatFXPrefab.Activate(_animator.transform, Vector3.zero);

            if (_detachable != null)
            {
                if (detachAll)
                {
                    _detachable.DetachAll();
                }
                else
                {
                    _detachable.DetachWhenDead();
                    _detachable.Clear();
					Debug.Log("Cleared detachables");
                }
            }

            // Started before m_IsDead is set, and marked so that Update does not start it again.
            StartCoroutine (Ragdoll());
            _isRagdoll = true;
            m_IsDead = true;

            if (m_ScoreItemOnKill != null)
            {
                // HEADSHOT shows a headshot floater, and every other cause shows brains.
                CFloater.eFloaterType type = (deathBy == DeathBy.HEADSHOT) ? CFloater.eFloaterType.HEADSHOT : CFloater.eFloaterType.BRAINS;
                m_ScoreItemOnKill.Collect(_animator.transform.position, type);
            }

            // With a projectile on record, analytics gets its ammo; otherwise it gets the cause of
            // death.
            if (_projectileRef != null)
            {
                CServices.Instance.analytics.ZombieKilled(this.name, _projectileRef._ammo);
            }
            else
            {
                CServices.Instance.analytics.ZombieKilled(this.name, deathBy);
            }

            CServices.Instance.metrics.Add("LevelZombiesKilled", 1);
            CServices.Instance.metrics.Add("LifetimeZombiesKilled", 1);
        }


        public void Freeze(float time)
        {
            Debug.Log("ZOMBIE WILL FREEZE FOR: " + time + " SECONDS");

            if (m_ZombieFreezeEffect != null)
            {
                m_ZombieFreezeEffect.SetBool("frozen", true);
            }

            _freezeTime = time;
            _isFrozen = true;
        }

        protected virtual void Update()
        {
            if (CRequired.Lookup<CGameManager>().IsPaused) return;

            if (_isRagdoll) return;

            if (_invulnerable > 0)
            {
                _invulnerable--;
            }

            if (m_IsDead)
            {
                StartCoroutine(Ragdoll());
                _isRagdoll = true;
                return;
            }

            if (_animator != null)
            {
                if (_isFrozen)
                {
                    // While frozen, speed falls by 20% each frame (1, 0.8, 0.64). After thawing it
                    // climbs back as (s+0.01)*1.1 each frame, clamped to 1.
                    _frozenSpeed *= 0.8f;
                    _freezeTime -= Time.deltaTime;
                    if (_freezeTime <= 0f)
                    {
                        _isFrozen = false;
                        if (m_ZombieFreezeEffect != null)
                        {
                            m_ZombieFreezeEffect.SetBool("frozen", false);
                        }
                    }
                }
                else
                {
                    _frozenSpeed = Mathf.Clamp01((_frozenSpeed + 0.01f) * 1.1f);
                }

                // Animator speed is the zombie's random base speed scaled by the freeze
                // multiplier.
                _animator.speed = 1f * Mathf.Clamp01(_frozenSpeed) * _animatorSpeed;
            }
        }

        protected IEnumerator Ragdoll()
        {
            // During the ragdoll delay the animation plays at normal speed, and the bullet force
            // is cleared after any frame of delay, so only undelayed deaths get pushed.
            while (m_DelayRagdoll > 0)
            {
                m_DelayRagdoll -= Time.deltaTime;
                _animator.speed = _animatorSpeed = 1f;
                yield return new WaitForEndOfFrame();
                _bulletVelocity = Vector2.zero;
            }

            Destroy(_rigidbody.collider);
            Destroy(_rigidbody);

			gameObject.SetLayerRecursively(LayerMask.NameToLayer("Zombie"));

            // Every rigidbody found in the hierarchy becomes a gravity-driven body and either gets
            // the bullet impulse at the hit point or has its velocity zeroed.
            Rigidbody[] rb = transform.GetComponentsInChildren<Rigidbody>();
            for (int i = 0, length = rb.Length; i < length; ++i)
            {
                rb[i].isKinematic = false;
                rb[i].useGravity = true;
                rb[i].interpolation = RigidbodyInterpolation.Interpolate;
                // The push needs a squared bullet speed above 0.5: (0.6, 0.5) gives 0.61 and
                // pushes, while (0.5, 0.4) gives 0.41 and does not.
                if (_bulletVelocity.sqrMagnitude > 0.5f)
                {
                    rb[i].AddForceAtPosition(_bulletVelocity, _bulletHitPos, ForceMode.Impulse);
                }
                else
                {
                    rb[i].velocity = Vector3.zero;
                }
            }
			
            _animator.enabled = false;
            // Removing this component ends its updates and leaves the ragdoll to physics.
            Destroy(this);
        }


        /// <summary>
        /// Causes of death reported to analytics; only HEADSHOT changes the score floater.
        /// </summary>
        public enum DeathBy
        {
            PROJECTILE,
            HEADSHOT,
            PHYSICS,
            EXPLOSION,
            KILL_ALL,
            FIRE
        }
	}
}
