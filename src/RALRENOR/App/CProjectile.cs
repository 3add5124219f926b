/*
 * Moves a fired shot whose behaviour comes from the CAmmo passed to Fired. When its rigidbody is
 * kinematic, LateUpdate moves it each frame, either in straight raycast steps that reflect off
 * surfaces or along a parabolic trajectory simulated in sub-steps. Each hit raises the ricochet
 * count and goes through onRicochet, which may defer to a listener or a child drone, push and
 * ignite the hit body, or spawn a CExplosion. A lifetime coroutine marks the shot dead and can
 * explode it, and a static instance list feeds GetLiveInstances. Fired must run before movement,
 * because LateUpdate reads _ammo.
 */
namespace RALRENOR.App
{
    using Framework;
    using System.Collections.Generic;
    using UnityEngine;

    public class CProjectile : RALRENORMonoBehaviour
    {
        /// <summary>
        /// These read-through properties need _ammo, which Fired assigns or the inspector sets.
        /// </summary>
        public bool m_FireStarter
        {
            get { return _ammo.m_FireStarter; }
        }
        public bool m_BouncesOffBreakables
        {
            get { return _ammo.m_BouncesOffBreakables; }
        }
        public bool m_BouncesOffZombies
        {
            get { return _ammo.m_BouncesOffZombies; }
        }
        /// <summary>
        /// When set, any zombie entering the trigger is killed at once.
        /// </summary>
        public bool m_KillOnContact;

        public float m_FreezeTime
        {
            get { return _ammo.m_FreezeTime; }
        }

        public GameObject m_ExplosionPrefab;
        public CGameEffect m_DestroyEffect;
        public CGameEffect m_MuzzleFX;
        public CGameEffect m_RichochetFX;

        /// <summary>
        /// Hit buffer filled by TraceScene and cleared at the end of every NormalLateUpdate.
        /// </summary>
        private List<RaycastHit> _intersections = new List<RaycastHit>(20);

        /// <summary>
        /// Frames left before a rigidbody can be walloped again. A wallop sets the count to 3, and
        /// each unpaused kinematic LateUpdate lowers every entry by one, so a body is pushed at
        /// most once per three such frames. Entries are never removed and keep decreasing below
        /// zero.
        /// </summary>
        private Dictionary<Rigidbody, int> _invulnerable = new Dictionary<Rigidbody, int>();

        /// <summary>
        /// Every constructed instance is registered; OnDestroy removes it again.
        /// </summary>
        public CProjectile()
        {
            inst.Add(this);
        }

        void OnDestroy()
        {
            inst.Remove(this);
        }

        static List<CProjectile> inst = new List<CProjectile>();
        /// <summary>
        /// Clears the caller's list and refills it with registered instances that are active in the
        /// hierarchy and not dead. The Unity null check also excludes destroyed objects.
        /// </summary>
        public static void GetLiveInstances(ref List<CProjectile> list)
        {
            list.Clear();
            list.Capacity = inst.Count;
            for (int i = 0, n = inst.Count; i < n; ++i)
            {
                CProjectile proj = inst[i];
                if (proj != null && proj.gameObject.activeInHierarchy && !proj.m_Dead)
                    list.Add(proj);
            }
        }

        bool _dead = false;
        public bool m_Dead { get { return _dead; } set { _dead = value; } }
        public CAmmo _ammo;
        protected Rigidbody _rigidbody;

        Vector3 _pos;
        float _velocity;
        Vector3 _dir;
        Trajectory _trajectory;
        bool _moving;

        CDrone _drone;
        GameObject _lastObj;

        /// <summary>
        /// Static and shared: every OnEnable sets it, and the static StepTrajectory reads it as
        /// well.
        /// </summary>
        static int LAYER_MASK;

        /// <summary>
        /// Twice the muzzle velocity along _dir; CWeedSlasher uses only the sign of its x
        /// component.
        /// </summary>
        public Vector3 GetVelocity() { return _dir * _ammo.m_MuzzleVelocity * 2; }

        int _ricochetCount = 0;
        public int m_RicochetCount { get { return _ricochetCount; } }
        int _killedCount = 0;
        public int m_KilledCount { get { return _killedCount; } }
        int _hitCount = 0;
        public int m_HitCount { get { return _hitCount; } }

        /// <summary>
        /// A handler that returns false stops onRicochet before any default handling.
        /// </summary>
        public delegate bool RicochetHandler(CProjectile projectile, RaycastHit hit);
        [HideInInspector]
        public RicochetHandler OnRicochet;

        void Awake()
        {
            _rigidbody = GetComponent<Rigidbody>();
            _ricochetCount = 0;
        }

        protected void OnEnable()
        {
            LAYER_MASK = LayerMask.GetMask("Default", "SceneColliders", "DynamicSceneColliders", "StaticGeometry", "DynamicGeometry");
            m_Dead = false;

            // When a child drone exists, it takes over ricochets off anything that is not a
            // zombie.
            _drone = GetComponentInChildren<CDrone>();
        }

        /// <summary>
        /// After the ammo lifetime the shot is marked dead. It explodes only for explode-on-time
        /// ammo with a prefab set, and then the destroy effect plays.
        /// </summary>
        System.Collections.IEnumerator TimeToLive()
        {
            yield return _sync(_ammo.m_Lifetime);

            m_Dead = true;
            if (_ammo.m_ExplodesOnTime && m_ExplosionPrefab != null)
            {
                Explode();
            }
            if (m_DestroyEffect != null)
            {
                m_DestroyEffect.Activate(transform, Vector3.zero);
            }
        }

        /// <summary>
        /// Resets the counters and captures the start position and direction. A dynamic body gets
        /// velocity zeroed and one impulse, and physics moves it from then on. Parabolic ammo
        /// builds a one-point, ten-iteration trajectory, so each frame StepTrajectory simulates ten
        /// sub-steps and overwrites path[0].
        /// </summary>
        public void Fired(CAmmo ammo, Vector3 dir, Vector3 target)
        {
            _ammo = ammo;

            StartCoroutine(TimeToLive());

            _hitCount = 0;
            _killedCount = 0;
            _ricochetCount = 0;
            _pos = transform.localPosition;
            _dir = dir;
            _moving = true;
            if (!_rigidbody.isKinematic)
            {
                _rigidbody.velocity = Vector3.zero;
                _rigidbody.AddForceAtPosition(_dir * ammo.m_MuzzleVelocity, _pos, ForceMode.Impulse);
            }

            if (_ammo.m_PathType == CAmmo.PathType.Parabolic)
            {
                _trajectory = GetTrajectory(_pos, target, 1, 10);
            }

            // The muzzle effect is skipped for shots that live 0.5 s or less.
            if (m_MuzzleFX != null && ammo.m_Lifetime > 0.5f)
                m_MuzzleFX.Activate(transform, Vector3.zero);
        }

        /// <summary>
        /// Only explode-on-time ammo with an explosion prefab can be forced; any other shot ignores
        /// the call.
        /// </summary>
        public void ForceExplode()
        {
            Debug.Log("ForceToExplode!");
            if (_ammo.m_ExplodesOnTime && m_ExplosionPrefab != null)
            {
                StopCoroutine(TimeToLive());
                Explode();
            }
        }

        void Explode()
        {
            // Unparenting first, for example from a body it was stuck to, makes localPosition
            // equal the world position used for the spawn below.
            transform.SetParent(null);
            GameObject go = Instantiate(m_ExplosionPrefab, transform.localPosition, Quaternion.identity) as GameObject;
            go.transform.SetParent(null);
            CExplosion explosion = go.GetComponent<CExplosion>();
            // The spawned CExplosion runs with its own inspector settings.
            explosion.Explode();

            m_Dead = true; //force removal of missle from scene
        }

        void OnTriggerEnter(Collider other)
        {
            // Ignores repeat trigger events from the object already recorded in _lastObj.
            if (_lastObj == other.gameObject)
                return;

            CZombieController zombie = other.GetComponentInParent<CZombieController>();

            if (m_FireStarter)
            {
                // Fire ammo ignites non-zombie objects always, and zombies only when their health
                // is 2 or less.
                if (zombie == null || zombie._currentHealth <= 2)
                    IgniteIfFlammable(other.gameObject);
            }

            if (zombie)
            {
                _hitCount++;

                _lastObj = other.gameObject;

                if (m_KillOnContact)
                {
                    zombie.Die(true, CZombieController.DeathBy.PROJECTILE);
                }
            }
        }

        /// <summary>
        /// Marks an exiting zombie as _lastObj so it is not counted again. Unlike OnTriggerEnter,
        /// the zombie must be on the collider's own object.
        /// </summary>
        void OnTriggerExit(Collider other)
        {
            if (_lastObj == other.gameObject)
                return;

            CZombieController zombie = other.gameObject.GetComponent<CZombieController>();
            
            if (zombie)
            {
                Debug.Log("Hit a Zombie:" + zombie.name);
                _lastObj = other.gameObject;
            }
        }

        /// <summary>
        /// Casts rays in the XY plane and reflects each one off its hit, appending the hits in
        /// order. It stops when a ray misses, when distance is not positive, or after maxDepth hits
        /// (20 from NormalLateUpdate). Every bounce segment uses the full distance again rather
        /// than what remains.
        /// </summary>
        void TraceScene(List<RaycastHit> intersections, Vector3 startPos, Vector3 dir, float distance, int maxDepth)
        {
            if (maxDepth == 0) return;

            startPos.z = dir.z = 0;
            Ray ray = new Ray(startPos, dir);

            RaycastHit hit;

            if (distance > 0)
            {
                if (Physics.Raycast(ray, out hit, distance, LAYER_MASK))
                {
                    Vector3 newDir = Vector3.Reflect(dir, hit.normal);

                    intersections.Add(hit);
                    TraceScene(intersections, hit.point, newDir, distance, maxDepth - 1);
                }
            }
        }

        void LateUpdate()
        {
            if ( CServices.Instance.gameManager.IsPaused)
            {
                return;
            }

            // Dynamic projectiles are left to physics, so only kinematic ones tick cooldowns and
            // move here.
            if (_rigidbody == null || !_rigidbody.isKinematic) return;

            // The keys are copied first so the dictionary can be written while looping over them.
            var keys = new List<Rigidbody>(_invulnerable.Keys);
            foreach (Rigidbody rb in keys)
                _invulnerable[rb]--;

            if (_moving)
            {
                if (_ammo.m_PathType == CAmmo.PathType.Parabolic)
                {
                    ParabolicLateUpdate();
                }
                else
                {
                    NormalLateUpdate();
                }
            }
        }

        /// <summary>
        /// Handles a hit in a fixed order: listener veto, drone hand-off for non-zombie hits,
        /// wallop and ignition of a hit rigidbody, ricochet effect, then explosion on impact.
        /// </summary>
        void onRicochet(RaycastHit hit)
        {
            if (OnRicochet != null)
            {
                if (!OnRicochet(this, hit)) return;
            }

            if (_drone != null &&
                hit.collider.transform.GetComponentInParent<CZombieController>() == null)
            {
                _drone.OnRicochet(hit);
                return;
            }

            if (hit.rigidbody != null)
            {
                Rigidbody hitRB = hit.rigidbody;
                if (!_invulnerable.ContainsKey(hitRB))
                    _invulnerable.Add(hitRB, 0);

                // In NormalLateUpdate, _dir has already been reflected by this point, so -_dir
                // points back the way the shot came. Example: a shot moving along +x hits a wall
                // with normal -x; _dir becomes -x and the impulse is +x × 10 × wallop, pushing the
                // body away from the shot.
                if (_invulnerable[hitRB] <= 0 && _ammo.m_Wallop > 0)
                {
                    hitRB.WakeUp();
                    Vector3 dir = _dir;
                    dir.z = 0;
                    dir.Normalize();
                    hitRB.AddForceAtPosition(dir * -10 * _ammo.m_Wallop, _pos, ForceMode.Impulse);
                    _invulnerable[hitRB] = 3;
                }

                if (m_FireStarter)
                    IgniteIfFlammable(hitRB.gameObject);
            }

            if (m_RichochetFX != null)
            {
                m_RichochetFX.Activate(transform, Vector3.zero);
            }

            if (_ammo.m_ExplodesOnImpact && m_ExplosionPrefab != null)
            {
                Explode();
            }
        }

        /// <summary>
        /// Searches the object and its children first, then falls back to its parents.
        /// </summary>
        void IgniteIfFlammable(GameObject go)
        {
            CFlammable flammable = go.GetComponentInChildren<CFlammable>();
            if (flammable != null)
                flammable.SetState(CFlammable.State.IGNITED, true);
            else
            {
                flammable = go.GetComponentInParent<CFlammable>();
                if (flammable != null)
                    flammable.SetState(CFlammable.State.IGNITED, true);
            }
        }

        /// <summary>
        /// Runs one frame of straight flight. The look-ahead equals muzzle velocity × game delta ×
        /// 10; for example, 30 and 0.02 give 6 units. If nothing is hit, the shot advances that
        /// far. Otherwise it snaps to the first hit, reflects its direction, counts the ricochet
        /// and calls onRicochet. Later hits in the trace are discarded.
        /// </summary>
        void NormalLateUpdate()
        {
            if (_intersections.Count == 0)
            {
                _pos = transform.localPosition;
                _velocity = _ammo.m_MuzzleVelocity * CServices.Instance.timer.gameDeltaTime * 5f * 2;
                TraceScene(_intersections, _pos, _dir, _velocity, 20);
            }

            if (_intersections.Count == 0)
            {
                Vector3 vel = _dir * _velocity;
                // Motion along a frozen axis of the rigidbody's constraints is dropped.
                if ((rigidbody.constraints & RigidbodyConstraints.FreezePositionZ) != 0)
                    vel.z = 0;
                if ((rigidbody.constraints & RigidbodyConstraints.FreezePositionY) != 0)
                    vel.y = 0;
                _pos += vel;
                _pos.z = 0;
                transform.localPosition = _pos;
                // The rotation turns the sprite's local up toward the travel direction, about the
                // z axis.
                transform.rotation = Quaternion.LookRotation(Vector3.forward, _dir);
            }
            else
            {
                RaycastHit hit = _intersections[0];

                Vector3 normal = hit.normal;
                normal.z = 0;
                normal.Normalize();

                _dir = Vector3.Reflect(_dir, normal);
                _pos = _intersections[0].point;
                _pos.z = 0;
                transform.localPosition = _pos;
                transform.rotation = Quaternion.LookRotation(Vector3.forward, _dir);

                // Negative values mean infinite ricochets, as on the parabolic path.
                if (_ammo.m_MaxRichochets >= 0 && _ricochetCount >= _ammo.m_MaxRichochets)
                {
                    if (!_ammo.m_ExplodesOnTime)
                    {
                        m_Dead = true;
                    }
                    else
                    {
                        _moving = false;
                        StickToHit(_intersections[0].collider);
                    }
                }


                ++_ricochetCount;

                onRicochet(_intersections[0]);
            }

            _intersections.Clear();
        }

        /// <summary>
        /// Advances the live trajectory one frame and faces along the step just taken. Unlike the
        /// straight path, the counter is not incremented when the ricochet limit is negative.
        /// </summary>
        void ParabolicLateUpdate()
        {
            RaycastHit? hit = StepTrajectory(_trajectory, 0);

            _dir = (_trajectory.path[0] - transform.localPosition).normalized;
            transform.localPosition = _trajectory.path[0];
            transform.rotation = Quaternion.LookRotation(Vector3.forward, _dir);

            if (hit.HasValue)
            {
                if (_ammo.m_MaxRichochets >= 0) //negative values means infinite ricochets
                {
                    if (_ricochetCount >= _ammo.m_MaxRichochets)
                    {
                        if (!_ammo.m_ExplodesOnTime)
                        {
                            m_Dead = true;
                        }
                        else
                        {
                            _moving = false;
                            StickToHit(hit.Value.collider);
                        }
                    }
                    ++_ricochetCount;
                }

                onRicochet(hit.Value);
            }
        }

        /// <summary>
        /// The shot is parented to a non-kinematic rigidbody found on the collider or its ancestors
        /// so it rides along with it; otherwise it is left unparented.
        /// </summary>
        void StickToHit(Collider col)
        {
            Rigidbody hitRb = col.GetComponentInParent<Rigidbody>();

            if (hitRb != null && !hitRb.isKinematic){
                transform.SetParent(hitRb.transform);
			}else{
				transform.SetParent (null);
			}
        }

        /// <summary>
        /// Carries the simulation state between steps: the current position and velocity, and the
        /// sub-step length. path holds the sampled points.
        /// </summary>
        public class Trajectory
        {
            public Vector3 position;
            public Vector3 target;
            public Vector3 velocity;
            public float timeDelta;
            public Vector3[] path;

            public int iterations;
            public int actualSteps;

            /// <summary>
            /// Scaling by timeScale makes flight slow down in slow motion.
            /// </summary>
            public float ScaledTimeDelta { get { return this.timeDelta * Time.timeScale; } }

            public Trajectory(int numSteps, int iterations)
            {
                path = new Vector3[numSteps];
                this.iterations = iterations;
            }
        }

        public static Trajectory GetTrajectory(Vector3 position, Vector3 target, int numSteps = 50, int iterations = 1)
        {
            Trajectory traj = new Trajectory(numSteps, iterations);

            UpdateTrajectory(traj, position, target);

            return traj;
        }

        /// <summary>
        /// Aims 3 units above the target with z flattened, and starts with 1.5 × the offset as
        /// velocity. Example: from the origin to (10,0,0) the aim point is (10,3,0) and the
        /// velocity is (15,4.5,0). With one iteration, the path is filled until the first hit and
        /// actualSteps records where it stopped. With more iterations, every step is filled,
        /// including bounces.
        /// </summary>
        public static void UpdateTrajectory(Trajectory trajectory, Vector3 position, Vector3 target)
        {
            int numSteps = trajectory.path.Length;

            trajectory.target = new Vector3(target.x, target.y + 3, 0);
            trajectory.velocity = (trajectory.target - position) * 1.5f;
            trajectory.position = position;
            // With iterations 10, each sub-step lasts 1/200 s before time scaling.
            trajectory.timeDelta = 1.0f / (20.0f * trajectory.iterations);
            trajectory.path[0] = position;
            for (int i = 1; i < numSteps; ++i)
            {
                if (StepTrajectory(trajectory, i) != null && trajectory.iterations == 1)
                {
                    numSteps = i;
                    break;
                }
            }
            trajectory.actualSteps = numSteps;
        }

        /// <summary>
        /// Runs the sub-steps, linecasting each segment from the previous position. On a hit, it
        /// moves to the hit point and returns the hit at once, so the frame's remaining sub-steps
        /// are skipped. With several iterations, the shot first lifts by 0.001 and reflects its
        /// velocity, keeping 0.6 of y and 0.8 of x. It returns null when nothing is hit.
        /// </summary>
        static RaycastHit? StepTrajectory(Trajectory traj, int index)
        {
            Vector3 p0 = traj.position;
            RaycastHit hit;
            Vector3 dVel = Physics.gravity * traj.ScaledTimeDelta;
            for (int i = 0; i < traj.iterations; ++i)
            {
                // This is the constant-acceleration displacement (v + ½·g·dt)·dt. Velocity gains
                // g·dt only on sub-steps without a hit; with dt = 0.005 and standard gravity, that
                // is about 0.049 downward per sub-step.
                p0 += (traj.velocity + 0.5f * Physics.gravity * traj.ScaledTimeDelta) * traj.ScaledTimeDelta;
                bool wasHit = Physics.Linecast(traj.position, p0, out hit, LAYER_MASK);
                if (wasHit)
                {
                    p0 = hit.point;
                    if (traj.iterations > 1)
                    {
                        p0.y += 0.001f;
                        traj.velocity = Vector3.Reflect(traj.velocity, hit.normal);
                        traj.velocity.y *= .6f;
                        traj.velocity.x *= 0.8f;
                        traj.velocity.z = 0;
                    }
                    else //not iteratig, no need to do any further calculation!
                    {
                        traj.path[index] = traj.position = p0;
                        return hit;
                    }
                }
                else
                {
                    traj.velocity += dVel;
                }
                traj.path[index] = traj.position = p0;
                if (wasHit)
                    return hit;
            }
            return null;
        }
    }
}
