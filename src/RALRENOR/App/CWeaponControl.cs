/*
 * CAmmo is asset data for one kind of ammunition, and CWeaponControl aims and fires it on each
 * tick. FiringControl reads the first touch or the left mouse button. While input is held, Aim
 * calls ReticleTrace, which sets the bullet start, the IK or turret angle and the reticle, and
 * raises _fireRequest. On release, FireProjectile spawns a volley from the stored start. Fired
 * projectiles are listed until ManageProjectiles returns the dead ones to ObjectPool. Init must
 * run first, since the other methods use the components it caches, and _killAll stops most methods
 * at once.
 */
using UnityEngine;
using RALRENOR.Framework;
using System.Collections.Generic;

namespace RALRENOR.App
{
	[System.Serializable]
	public class CAmmo : ScriptableObject
	{
		[System.Serializable]
		public enum PathType
		{
			Straight,
			Parabolic,
			Direct,
		}
		
		[SerializeField]
		public string			m_DisplayName;
		
		[SerializeField]
		public int				m_MaxRichochets;
		
		[SerializeField]
		public float			m_MuzzleVelocity;
		
		public float			m_Wallop;
		
		[SerializeField]
		public float			m_Lifetime;
		
		[SerializeField]
		public	int				m_Projectiles;
		
		[SerializeField]
		public float			m_AngleOfSpread;
		
		[SerializeField]
		public PathType			m_PathType;
		
		public	bool			m_ExplodesOnImpact;

		public	bool			m_ExplodesOnTime;
		
		public bool				m_FireStarter;
		
		public bool				m_BouncesOffBreakables;
		
		public bool				m_BouncesOffZombies;
		
		public float			m_FreezeTime;

        public string           m_WeaponName;

        public int              m_AimStyle;
		
		[SerializeField]
		public GameObject		m_ProjectilePrefab;
		
		[SerializeField]
		public GameObject		m_IconPrefab;
		
		[SerializeField]
		public int				m_BonusPointsIfNotUsed;
	}

    public class CWeaponControl : CSavedBehaviour
	{
        private CAmmoLineup     _ammoLineup;
        /// <summary>
        /// Looked up on first use and cached, so AmmoLineup works before Init.
        /// </summary>
        public CAmmoLineup      AmmoLineup { get { if (_ammoLineup==null) _ammoLineup=FindObjectOfType<CAmmoLineup>(); return _ammoLineup; } }
        [HideInInspector]
        public CDrone           m_Drone;
		
		[HideInInspector]
		public 	bool			_killAll = false;
		
		private COrthoCameraSize _zoom;

        private CReticleRenderer _reticle;
        private GameObject        _sniperReticle;

        private Animator        _animator;

		int						_collisionLayer;

        private float           _aimAngle;

        private float _fireTick;
        private float _fireTime;
        private Vector2 _fireInputPos;
        private bool _fireRequest;

        private Transform       _weaponBone;
        private Transform       _lineOfSightBone;

        private List<CProjectile> _projectiles = new List<CProjectile>();

        private CPlayerIK pIK;

        GameObject _lastAimPosition;

        Vector3 _bulletStartPos;

        [HideInInspector]
		public	bool	Initialized { get { return _initialized; } }

        bool _initialized = false;


        public override string GetComponentName()
        {
            return "CWeaponControl";
        }

		int		m_StartAimOClock = 3;
        public override string[] GetValues()
        {
            string[] values = new string[1];
			values[0] = m_StartAimOClock.ToString();
            return values;
        }

        public override void SetValues(string[] values)
        {
            // An empty array keeps the current value; a non-integer string makes int.Parse throw.
            if (values.Length > 0) {
				m_StartAimOClock = int.Parse(values[0]);
			}
        }
		
		public	void	Init( CLevelData levelData )
		{
            pIK = GetComponentInChildren<CPlayerIK>();
            _zoom = Camera.main.GetComponent<COrthoCameraSize>();
            _reticle = Camera.main.GetComponent<CReticleRenderer>();
            _animator = GetComponentInChildren<Animator>();
            // TraceScene raycasts against these four layers only.
            _collisionLayer = LayerMask.GetMask( new string[] { "DynamicSceneColliders", "SceneColliders", "StaticGeometry", "DynamicGeometry" } );
            _sniperReticle = GameObject.Find("SniperReticle");
            _weaponBone = transform.FindChildRecursive("Weapon");
            _lineOfSightBone = transform.FindChildRecursive("jt_Shoulder_LT");
            _lastAimPosition = gameObject.FindPath("Canvas_InGame/LastAimPosition");
            _initialized = true;
			
            _sniperReticle.SetActive(false);
            // Runs one input pass at once, which also shows the current weapon.
            FiringControl();
		}
		
        bool ButtonsPressed()
        {
            return false;
        }
		
        public	void	weaponAppear()
        {
            // now is the time to weapon-ize my avatar
            CAmmo ammoType = AmmoLineup.CurrentAmmo;
            if (ammoType != null)
            {
                // turn off all children
                _weaponBone.SetChildrenActive(false);

                // A registered drone overrides the ammo's weapon and aim style; a missing child
                // name leaves all models hidden.
                string weapon = (m_Drone==null) ? ammoType.m_WeaponName : "Weapon_WalkieTalkie";
                
                Transform weaponTransform = _weaponBone.FindChild(weapon);
                if (weaponTransform != null)
                {
                    weaponTransform.gameObject.SetActive(true);
                }

                _animator.SetInteger("AimStyle", (m_Drone==null) ? ammoType.m_AimStyle : 2 );
            }
        }

        public void IKOff()
        {
            pIK.ikActive = false;
            SwitchOffTargetTracer();
        }
        public	void	FiringControl()
        {
            if (_killAll) return;

            // During a playing cinematic the arms are released and no weapon or input is handled.
            if (CCinematic.activeCinematic!=null && CCinematic.activeCinematic.isPlaying)
            {
                IKOff();
                return;
            }

            weaponAppear();

            // A request left over from aiming is dropped while a drone flies, so a release then
            // fires nothing.
            if (m_Drone!=null && m_Drone.InFlight)
            {
                _fireRequest = false;
                return;
            }

            // A touch beats the mouse, and only the first touch counts. Ended or cancelled touches
            // do nothing here: the shot fires on a later tick, when no touch or button remains and
            // the else branch runs.
            if (Input.touchCount > 0)
            {
                Touch t = Input.GetTouch(0);
                
                switch (t.phase)
                {
                    case TouchPhase.Began:
                    case TouchPhase.Stationary:
                    case TouchPhase.Moved:
                        Aim(Input.GetTouch(0).position);
                        break;
                }
            } 
            else if (Input.GetMouseButton(0))
            {
                Aim( Input.mousePosition );
            }
            else
            {
                if (_fireRequest)
                {
                    // Firing uses the last held position, not the position at release.
                    SwitchOffTargetTracer();
                
                    FireProjectile(_fireInputPos);

                    if (_lastAimPosition!=null) {
                        _lastAimPosition.transform.position = _fireInputPos;
                        _lastAimPosition.SetActive(true);
                    }
                }
                _fireRequest = false;

            }
        }
		
		/// <summary>
		/// Appends each hit point (z set to 0) and recurses along the reflected direction from that
		/// point, with the full distance again, until a ray misses or maxDepth reaches 0. With
		/// maxDepth 4 the list gains at most four points.
		/// </summary>
		void	TraceScene( List<Vector3> intersections, Vector3 startPos, Vector3 dir, float distance, int maxDepth )
		{
			if (maxDepth==0) return;
			
			if (_killAll) return;

            // collide with either static or dynamic, gotta live with it for now
            Ray ray = new Ray(startPos,dir);
			RaycastHit info;
			if (Physics.Raycast( ray, out info, distance, _collisionLayer ))
			{
				Vector3 reflected = Vector3.Reflect( dir, info.normal );
				Vector3 point = info.point;
				point.z = 0f;
				intersections.Add(point);
                TraceScene( intersections, point, reflected, distance, maxDepth-1 );
			}
		}

        public void InitAim(Vector3 fakeTouchPos)
        {
            // Screen position to world, flattened to the XY plane, gives the start angle for the
            // animator's rot parameter.
            Vector3 targetPos = Camera.main.ScreenToWorldPoint(fakeTouchPos);
            Vector3 originPos = _lineOfSightBone.position;

            Vector3 aimVector = targetPos - originPos;
            aimVector.z = 0;

            _aimAngle = Mathf.Atan2(aimVector.y, aimVector.x) * Mathf.Rad2Deg;

            weaponAppear();

            _animator.SetFloat("rot", _aimAngle);
        }

        private void Aim( Vector3 position )
		{
			if (_killAll) return;
            
            // A perspective blend above 0.01 hides the last-aim marker and skips the trace.
            if (_zoom.m_PerspectiveBlend > 0.01f) {
                if (_lastAimPosition != null) _lastAimPosition.SetActive(false);
                return; // no trace while we are in the camera view
            }

            if (!_fireRequest) {
                // Height scaled to 0..1000 of the screen; below 150 (the bottom 15%) a new aim is
                // cancelled. On a 1080-pixel screen y=100 gives about 93 and cancels, while y=200
                // gives about 185 and aims. Once a request is pending, this band no longer
                // cancels.
                float aimY = 1000f * position.y / Camera.main.pixelHeight;
                if (aimY < 150f) {
                    _fireRequest = false;
                    SwitchOffTargetTracer();
                    return;
                }
            }
			
            _fireInputPos = position;
            
            // Aiming goes on only once the game-time tick has reached _fireTime.
            _fireTick += CServices.Instance.timer.gameDeltaTime;
            if (_fireTick < _fireTime) {return;}

            _fireRequest = true;

            _zoom.ResetOut();
            
            if (Camera.main != null)
            {
                Vector3 target = Camera.main.ScreenToWorldPoint(_fireInputPos);
                
                ReticleTrace(target);

                // _aimAngle has just been updated by ReticleTrace.
                _animator.SetFloat("rot", _aimAngle);

                SwitchOnTargetTracer();
            }
        }

		private	void	ReticleTrace( Vector3 target )
		{
            if (_killAll) return;
            
            CAmmo ammoType = AmmoLineup.CurrentAmmo;
            if (ammoType==null)
			{
				Cancel();
				return;
			}
			
			Vector3 startPos;
			
			// The avatar fires from 1 unit above its collider's centre, a drone from its turret
			// rotator.
			if (m_Drone==null)
			{
				startPos = collider.bounds.center;
				startPos.y += 1f;
            }
			else
			{
				startPos = m_Drone.m_TurretRotator.transform.position;
			}
			
            target.z = 0f;
			
			Vector3 dir = target-startPos;
			dir.z = 0f;
			
			// Targets closer than about 2.45 units (squared length below 6) cancel aiming. For
			// example, dir (2,1) has 5 and cancels, while (2,2) has 8 and aims.
			if (dir.sqrMagnitude >= 6f)
            {
                _aimAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

                dir.Normalize();
                // The hands reach 2 units along the aim, at z -1. The bullet starts 1 unit along,
                // so it clears the shooter.
                Vector3 ikStart = startPos + dir * 2f;
                ikStart.z = -1f;
                startPos += dir * 1f;
                
                // With a drone the turret turns and the arms stay free; without one both hands are
                // pulled to ikStart.
                if (m_Drone != null) {
                    m_Drone.RotateTurret(_aimAngle);
                    if (pIK != null) pIK.ikActive = false;    
                } else {
                    if (pIK != null) {
                        pIK.ikActive = true;
                        pIK.target = ikStart;
                    }
                }
            }
            else
            {
                if (pIK != null)
                    pIK.ikActive = false;

                Cancel(); 
                return;
            }

			// FireProjectile spawns from this stored position, so a shot uses the start from the
			// latest trace.
			_bulletStartPos = startPos;

            switch (ammoType.m_PathType)
            {
			case CAmmo.PathType.Parabolic:
            	// The trajectory is built once, with 25 times the reflect count (3 gives 75), and
            	// the last argument is 2 when the ammo can ricochet. Later ticks only update it.
            	if (_reticle.m_Trajectory == null)
                {
                    int reflectCount = _reticle.m_ReticleReflectCount.Value + _reticle.m_ReticleReflectExtension.Value;
                    if (ammoType.m_MaxRichochets <= 0)
                    {
                        _reticle.m_Trajectory = CProjectile.GetTrajectory(startPos, target, 25 * reflectCount, 1);
                    } else {
					    _reticle.m_Trajectory = CProjectile.GetTrajectory(startPos, target, 25 * reflectCount, 2);
                    }
                } else {
                    CProjectile.UpdateTrajectory(_reticle.m_Trajectory, startPos, target);
                }
                break;
            case CAmmo.PathType.Straight:
				// clear out aim points
				List<Vector3> intersections = _reticle.Prepare();
				// The first point is the start, so a trace with four bounces has five points.
				intersections.Add(startPos);
				TraceScene( intersections, startPos, dir, 300f , 4 );
                break;
            case CAmmo.PathType.Direct:
                    Debug.Log("DIRECT:" + _fireInputPos);
                    _sniperReticle.transform.position = _fireInputPos;
                break;
            }
        }
		
		private	void	SwitchOnTargetTracer()
		{
            if (_killAll) return;

            CAmmo ammoType = AmmoLineup.CurrentAmmo;
            if ( ammoType != null)
            {
                // Direct ammo shows the sniper reticle in place of the line reticle; other types
                // keep the line and flag whether it is parabolic. Without ammo the reticle is
                // switched off.
                if (ammoType.m_PathType==CAmmo.PathType.Direct)
                {
                    _sniperReticle.SetActive(true);
                    _reticle.SwitchOff();
                }
                else
                {
                    _reticle.m_bParabolic = (ammoType.m_PathType==CAmmo.PathType.Parabolic);
                }
            }
            else
            {
                _reticle.SwitchOff();
            }
        }
		
		private	void	SwitchOffTargetTracer()
		{
            if (_killAll) return;

            _reticle.SwitchOff();
            _sniperReticle.SetActive(false);
        }

        private void FireProjectile(Vector2 screenPos)
        {
            if (_killAll) return;
			
            if (Camera.main==null) return;
            
            // No shots once the level is complete.
            if (CRequired.Lookup<CGameManager>().m_CompletedLevelProperty.Value) return;

            // Takes ammo from the lineup; when none is returned nothing is fired and nothing is
            // reported to analytics.
            CAmmo ammoType = AmmoLineup.UseAmmo();
            if (ammoType==null)
                return;

			_fireTick += CServices.Instance.timer.gameDeltaTime;
			// A shot takes _fireTime off the tick total gathered while aiming.
			_fireTick -= _fireTime;
			
			Vector3 pos = _bulletStartPos;
			
			Vector3 target = Camera.main.ScreenToWorldPoint(screenPos);

			// xyz is computed but nothing reads it. target.z is zeroed before xy is taken, but
			// pos.z may still be non-zero.
			Vector3 xyz = target-pos;
			target.z = 0f;
			xyz.z = 0f;
			xyz.Normalize();

			Vector3 xy = target-pos;
			xy.Normalize();

			if (ammoType.m_PathType==CAmmo.PathType.Direct)
			{
				// Direct ammo spawns at the target itself.
				pos = target;
			}

            GameObject projectile = null;

            float angleBetweenProjectiles = 0f;
            if (ammoType.m_Projectiles>1)
            {
                // For example, 3 projectiles over 30 degrees are 15 degrees apart. The first turn
                // below is -15 and each later step adds 15, giving -15, 0 and +15. One projectile
                // gets no spread.
                angleBetweenProjectiles = ammoType.m_AngleOfSpread / (ammoType.m_Projectiles-1);
            }

            bool xyOrient = CLevelDesigner.OrientXY;
            
            // Spread turns about Z when the level is in XY, otherwise about Y.
            Vector3 axis = !xyOrient ? Vector3.up : Vector3.forward;
            Quaternion rot1 = Quaternion.AngleAxis(-angleBetweenProjectiles*(ammoType.m_Projectiles-1)*0.5f,axis);
            xy = rot1 * xy;
            rot1 = Quaternion.AngleAxis(angleBetweenProjectiles,axis);

            for (int i=0;i<ammoType.m_Projectiles;i++)
            {
                projectile = ObjectPool.instance.GetObjectForType(ammoType.m_ProjectilePrefab.name, pos, Quaternion.identity, false);

                // An empty pool ends the volley: projectiles spawned so far stay listed, and
                // analytics is skipped.
                if (projectile==null)
                {
                    Debug.LogError("ObjectPool could not get: " + ammoType.m_ProjectilePrefab.name);
                    return;
                }

                // Holds the projectile in the plane of play and stops it from spinning.
                projectile.rigidbody.constraints = (!xyOrient ? RigidbodyConstraints.FreezePositionY : RigidbodyConstraints.FreezePositionZ) | RigidbodyConstraints.FreezeRotation;

                CProjectile cProj = projectile.GetComponent<CProjectile>();

                cProj.Fired( ammoType, xy, target );
                // Listed so that ManageProjectiles can later return it to the pool.
                _projectiles.Add(cProj.GetComponent<CProjectile>());
                
                xy = rot1 * xy;
            }

            CServices.Instance.analytics.AmmoFired(ammoType);
		}

        public void ManageProjectiles()
        {
            if (_killAll)
                return;

            if (_projectiles == null)
                return;

            int count = _projectiles.Count;

            // Dead projectiles are gathered first so that the list is not changed while the count
            // loop reads it.
            List<CProjectile> bin = new List<CProjectile>();
            for (int i=0;i<count;i++)
            {
                CProjectile p = _projectiles[i];
                if (p.m_Dead)
                    bin.Add(p);
            }

            for (int i = 0; i < bin.Count; i++)
            {
                _projectiles.Remove(bin[i]);
                ObjectPool.instance.PoolObject(bin[i].gameObject);
            }
            bin.Clear();
        }

        public int ProjectilesInUse()
        {
            // Includes dead projectiles that ManageProjectiles has not yet removed.
            return _projectiles.Count;
        }

        /// <summary>
        /// Destroys the objects instead of pooling them, skips null entries and empties the list.
        /// </summary>
        public void ProjectileCleanup()
        {
            if (_projectiles != null)
            {
                for (int i = 0; i < _projectiles.Count; i++)
                {
                    CProjectile projectile = _projectiles[i];
                    if (projectile!=null)
                        Destroy(projectile.gameObject);
                }
                _projectiles.Clear();
            }
        }

        /// <summary>
        /// Hides both reticles and drops any pending shot, so a release fires nothing.
        /// </summary>
        public void Cancel()
		{
			SwitchOffTargetTracer();
			_fireRequest = false;
        }
    }
}
