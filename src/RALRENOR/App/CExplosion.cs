/*
 * Spawns a pooled explosion effect at this object's position, then collects living zombies near
 * the kill radius and non-kinematic rigidbodies near the larger radius, recording each one's
 * distance from the centre. The StepExplosion coroutine grows a blast radius from zero to that
 * larger radius over m_ExpansionTime. Each frame it kills zombies and pushes, breaks, triggers or
 * ignites bodies once the radius reaches their recorded distance, and it nulls each array slot so
 * every target is handled only once. When expansion ends, zombies not yet reached still die, and
 * the explosion object destroys itself. Explode must run first, because it fills the dictionaries
 * and arrays the coroutine reads.
 */
namespace RALRENOR.App
{
    using Framework;

    using System.Collections.Generic;
    using UnityEngine;

    public class CExplosion : RALRENORMonoBehaviour
    {
        /// <summary>
        /// Passed to CFX_SpawnSystem.GetNextObject; Explode moves the returned instance to the
        /// blast centre and resets its rotation.
        /// </summary>
        public GameObject m_ExplosionFXPrefab;
        private GameObject _explosionFX;

        /// <summary>
        /// The impulse at the start of expansion; the force falls linearly to m_MinForce as the
        /// radius reaches its maximum, so nearer bodies, reached earlier, are pushed harder.
        /// </summary>
        public float m_MaxForce = 50;
        public float m_MinForce = 20;
        public float m_ExpansionTime = 0.25f; //sec.
        [Range(0, 50)]
        public float m_ForceRadius = 12;
        [Range(0, 50)]
        public float m_KillRadius = 4;

        /// <summary>
        /// The larger of m_KillRadius and m_ForceRadius, set by both Find methods; the growing
        /// blast radius scales up to this value.
        /// </summary>
        private float _maxRadius;
        private float _elapsedTime;
        /// <summary>
        /// Distance from the centre for each target, fixed when Explode runs. The arrays below hold
        /// the same keys, so a handled target is marked by nulling its slot while the dictionary
        /// still supplies its distance.
        /// </summary>
        private Dictionary<CZombieController, float> _zombiesDist;
        private Dictionary<Rigidbody, float> _bodiesDist;

        private CZombieController[] _zombies;
        private Rigidbody[] _bodies;

        /// <summary>
        /// Overwrites the inspector values before exploding, so any later call to the parameterless
        /// Explode on this component reuses them.
        /// </summary>
        public void Explode(float maxForce, float minForce, float expansionTime, float forceRadius, float killRadius)
        {
            this.m_MaxForce = maxForce;
            this.m_MinForce = minForce;
            this.m_ExpansionTime = expansionTime;
            this.m_ForceRadius = forceRadius;
            this.m_KillRadius = killRadius;
            this.Explode();
        }

        public void Explode()
        {
            _explosionFX = CFX_SpawnSystem.GetNextObject(m_ExplosionFXPrefab, true);
            _explosionFX.transform.position = transform.position;
            _explosionFX.transform.localRotation = Quaternion.identity;

            _elapsedTime = 0f;
            // FindZombies also sets _maxRadius, and FindBodies sets it again to the same value.
            _zombiesDist = FindZombies();
            _zombies = new CZombieController[_zombiesDist.Keys.Count];
            _zombiesDist.Keys.CopyTo(_zombies, 0);
            _bodiesDist = FindBodies();
            _bodies = new Rigidbody[_bodiesDist.Keys.Count];
            _bodiesDist.Keys.CopyTo(_bodies, 0);
            Debug.LogWarning("<<<<< Explosion will effect " + _bodies.Length + " bodies and " + _zombies.Length + " zombies >>>>>");

            StartCoroutine(StepExplosion());
        }

        /// <summary>
        /// Guarded on _zombies because Explode may never have run; the arrays and dictionaries are
        /// only ever assigned together there.
        /// </summary>
        void OnDestroy()
        {
            if (_zombies != null)
            {
                _zombies = null;
                _zombiesDist.Clear();
                _zombiesDist = null;
                _bodies = null;
                _bodiesDist.Clear();
                _bodiesDist = null;
            }
        }

        /// <summary>
        /// The sphere query covers _maxRadius, and trigger colliders are skipped. Each collider is
        /// resolved to a rigidbody on itself, its parent or its grandparent. Distance is measured
        /// to the rigidbody's position rather than to the collider, so a body can be dropped at the
        /// check below. Example: with radii 4 and 12 the sphere is 12; a collider touching at 11
        /// whose body centre is 13 away is left out.
        /// </summary>
        public Dictionary<Rigidbody, float> FindBodies()
        {
            _maxRadius = Mathf.Max(m_KillRadius, m_ForceRadius);

            Dictionary<Rigidbody, float> result = new Dictionary<Rigidbody, float>();

            Collider[] cols = Physics.OverlapSphere(transform.position, _maxRadius);
            for (int i = 0, n = cols.Length; i < n; ++i)
            {
                Collider col = cols[i];
                if (col.isTrigger) continue;

                Rigidbody rb = GetRigidBody(col);
                if (rb != null && !rb.isKinematic)
                {
                    // A body with several colliders appears several times; only the first is
                    // recorded.
                    if (result.ContainsKey(rb)) continue;

                    float dist = (rb.position - transform.position).magnitude;
                    if (dist <= _maxRadius)
                        result.Add(rb, dist);
                }
            }
            return result;
        }

        /// <summary>
        /// Searches at most two levels above the collider; returns null when none of the three
        /// objects has a Rigidbody.
        /// </summary>
        private Rigidbody GetRigidBody(Collider col)
        {
            Rigidbody rb = col.GetComponent<Rigidbody>();
            if (rb == null)
            {
                if (col.transform.parent == null) return rb;

                rb = col.transform.parent.GetComponent<Rigidbody>();
                if (rb == null && col.transform.parent.parent != null)
                {
                    rb = col.transform.parent.parent.GetComponent<Rigidbody>();
                }
            }
            return rb;
        }

        /// <summary>
        /// The overlap uses m_KillRadius, not _maxRadius, so only zombies reaching the kill sphere
        /// are collected. Dead zombies and repeat colliders of the same zombie are skipped. The
        /// distance is taken from the transform of the first collider found.
        /// </summary>
        private Dictionary<CZombieController, float> FindZombies()
        {
            _maxRadius = Mathf.Max(m_KillRadius, m_ForceRadius);

            Dictionary<CZombieController, float> result = new Dictionary<CZombieController, float>();

            Collider[] cols = Physics.OverlapSphere(transform.position, m_KillRadius);
            for (int i = 0, n = cols.Length; i < n; ++i)
            {
                Collider col = cols[i];
                CZombieController zombie = col.GetComponent<CZombieController>();
                if (zombie == null)
                {
                    Transform parent = col.transform.parent;
                    if (parent != null)
                        zombie = parent.GetComponent<CZombieController>();
                }

                if (zombie != null)
                {
                    if (result.ContainsKey(zombie)) continue;
                    if (zombie.m_IsDead) continue;

                    float dist = (col.transform.position - transform.position).magnitude;
                    result.Add(zombie, dist);
                }
            }
            return result;
        }

        private System.Collections.IEnumerator StepExplosion()
        {
            // Each pass first waits for the end of the frame, then advances time, so the first
            // kills happen one frame after Explode.
            while (_elapsedTime <= m_ExpansionTime)
            {
                yield return new WaitForEndOfFrame();

                _elapsedTime += Time.deltaTime;
                // Example: with an expansion time of 0.25 s and 0.1 s elapsed, expansion is 0.4.
                // With _maxRadius 12 the radius is 4.8, and with forces 50 and 20 the force is 0.6
                // × 30 + 20 = 38.
                float expansion = Mathf.Clamp01(_elapsedTime / m_ExpansionTime);
                float radius = _maxRadius * expansion;
                float force = (1f - expansion) * (m_MaxForce - m_MinForce) + m_MinForce;

                //Zombies
                for (int zombieNum = 0; zombieNum < _zombies.Length; ++zombieNum)
                {
                    CZombieController zombie = _zombies[zombieNum];
                    // Each zombie dies with true as its first argument in the step where the
                    // radius first covers its recorded distance.
                    if (zombie != null &&
                        _zombiesDist[zombie] <= radius)
                    {
                        Debug.Log("ZOMBIE GO BOOM!");
                        zombie.Die(true, CZombieController.DeathBy.PROJECTILE);
                        _zombies[zombieNum] = null;
                    }
                }

                //Rigidbodies
                if (radius <= _maxRadius)
                {
                    for (int rbNum = 0; rbNum < _bodies.Length; ++rbNum)
                    {
                        Rigidbody body = _bodies[rbNum];
                        if (body != null)
                        {
                            // The explosion's own body is discarded without receiving any force.
                            if (body.gameObject == this.gameObject)
                            {
                                _bodies[rbNum] = null;
                            }
                            else
                            {
                                if (_bodiesDist[body] <= radius)
                                {
                                    // Once reached, a body gets the impulse only inside
                                    // m_ForceRadius and the kill effects only inside m_KillRadius.
                                    // Its slot is cleared either way, so it receives exactly one
                                    // impulse, at the strength of that step.
                                    if (_bodiesDist[body] <= m_ForceRadius)
                                    {
                                        ApplyForce(body, force);
                                    }
                                    if (_bodiesDist[body] <= m_KillRadius)
                                    {
                                        // GetComponentInParent looks on the body's own object
                                        // first, then up its ancestors; the same holds for the
                                        // switch and flammable lookups below.
                                        CBreakable breakable = body.GetComponentInParent<CBreakable>();
                                        if (breakable != null)
                                        {
                                            if (breakable.m_BreakByExplosion)
                                            {
                                                breakable.Break(true);
                                            }
                                        }

                                        CSwitch trigger = body.GetComponentInParent<CSwitch>();
                                        if (trigger != null)
                                        {
                                            trigger.HitByExplosion();
                                        }

                                        CFlammable flammable = body.GetComponentInParent<CFlammable>();
                                        if (flammable != null)
                                        {
                                            if (flammable.m_LightByExplosion)
                                                flammable.BlastedByExplosion();
                                        }
                                    }
                                    _bodies[rbNum] = null;
                                }
                            }
                        }
                    }
                }
            }

            // Zombies the radius never reached still die here, with false instead of true. This
            // happens, for example, when a zombie's collider overlapped the kill sphere but its
            // transform lies beyond _maxRadius.
            for (int zombieNum = 0; zombieNum < _zombies.Length; ++zombieNum)
            {
                if (_zombies[zombieNum] != null)
                {
                    Debug.LogWarning("ZOMBIE GO BYE-BYE!");
                    _zombies[zombieNum].Die(false, CZombieController.DeathBy.PROJECTILE);
                }
            }
            // Only the explosion object is destroyed; the effect from the spawn system is a
            // separate object.
            Destroy(this.gameObject);
        }

        /// <summary>
        /// The push points from the centre to the body, flattened to the XY plane. Its magnitude
        /// equals force whatever the distance, and a body exactly at the centre gets a zero vector.
        /// </summary>
        private void ApplyForce(Rigidbody rb, float force)
        {
            Vector3 diff = rb.position - transform.position;
            diff.z = 0;
            diff = diff.normalized * force;
            rb.AddForce(diff, ForceMode.Impulse);
        }
    }
}
