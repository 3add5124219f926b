/*
 * Moves a zombie back and forth along a waypoint path, or round a looped one, using a 0..1
 * position along the whole path. At each reversal it turns to one of two fixed yaw angles. Awake
 * snaps the walker to the path point nearest where it stands. FixedUpdate then advances the
 * position, drives the walking and turning animator flags, and stops while a hit plays or a pause
 * from node data counts down. Inspector values round-trip as invariant-culture strings through
 * GetValues and SetValues, and SetValues reruns Awake to apply them.
 */
using UnityEngine;
using System;
using System.Globalization;
using RALRENOR.Framework;

namespace RALRENOR.App
{
    [RequireComponent(typeof(Waypoint))]
    public class CWalkingZombie : CZombieController
    {
        /// <summary>
        /// One fixed step taken as 1/60 s; the pause countdown and the path advance use it on each
        /// FixedUpdate call.
        /// </summary>
        const float FIXED_FRAME = 0.01666666666f;

        [Space(10)]
        [Header("CUSTOMIZABLE PROPERTIES:")]
        [Range(0.0f, 1.0f)]
        public float m_StartPos = 0.0f;
        [Range(0.0f, 20.0f)]
        public float m_WalkSpeed;
        public bool m_ReversePath;
        public float m_YRotationLeft;
        public float m_YRotationRight;

        private Waypoint _waypoint;
        private bool _movingBack;

        private float _currentPos;
        private Transform _walkSubject;
        private float _pauseTime;

        private bool _facingLeft;

        private float _turnVelocity;
        private float m_TurnTime = .5f;


        public override string GetComponentName()
        {
            return "CWalkingZombie";
        }

        public override string[] GetValues()
        {
            return new[] {
                m_StartPos.ToString(CultureInfo.InvariantCulture),
                m_WalkSpeed.ToString(CultureInfo.InvariantCulture),
                BoolToString(m_ReversePath),
                m_YRotationLeft.ToString(CultureInfo.InvariantCulture),
                m_YRotationRight.ToString(CultureInfo.InvariantCulture)
            };
        }

        public override void SetValues(string[] values)
        {
            m_StartPos = float.Parse(values[0], CultureInfo.InvariantCulture);
            m_WalkSpeed = float.Parse(values[1], CultureInfo.InvariantCulture);
            m_ReversePath = StringToBool(values[2]);
            // Arrays shorter than five leave the yaw angles as they were, and fewer than three
            // make the parsing above throw.
            if (values.Length >= 5)
            {
                m_YRotationLeft = float.Parse(values[3], CultureInfo.InvariantCulture);
                m_YRotationRight = float.Parse(values[4], CultureInfo.InvariantCulture);
            }

            //Initialize all our path & character related data
            Awake();
        }


        protected override void Awake()
        {
            base.Awake();

            _movingBack = m_ReversePath;
            _walkSubject = _animator.transform;

            //Get waypoints & find position closest to attached object
            _waypoint = GetComponent<Waypoint>();
            _currentPos = _waypoint.Nearest(_walkSubject.position);

            //Snap to this position
            UpdateSubject();

            //Initialize "facing" orientation
            _facingLeft = Mathf.Abs(_waypoint.Orientation(_currentPos, (!_movingBack) ? 0.01f : -0.01f).eulerAngles.y - 90f) > 90f;
            // A path heading whose yaw is more than 90 degrees away from 90 counts as facing left,
            // and the walker then takes the matching fixed yaw.
            Vector3 eulerRotation = _walkSubject.eulerAngles;
            eulerRotation.y = (_facingLeft) ? m_YRotationLeft : m_YRotationRight;
            _walkSubject.eulerAngles = eulerRotation;
        }

        void FixedUpdate()
        {
            if (CRequired.Lookup<CGameManager>().IsPaused) return;

            if (m_IsDead || _isFrozen || _isRagdoll) return;


            //Handle turning animation
            Vector3 euler = _walkSubject.eulerAngles;
            float targetY = (_facingLeft) ? m_YRotationLeft : m_YRotationRight;
            // The turning flag stays set until the yaw is within 5 degrees of the target, while
            // SmoothDampAngle eases it there over about m_TurnTime seconds.
            _animator.SetBool("turning", Mathf.Abs(Mathf.DeltaAngle(euler.y, targetY)) > 5);
            euler.y = Mathf.SmoothDampAngle(euler.y, targetY, ref _turnVelocity, m_TurnTime);
            _walkSubject.eulerAngles = euler;

            //Handle walking
            if (_pauseTime > 0 || _animator.GetBool("hit"))
            {
                _pauseTime -= FIXED_FRAME;
                _animator.SetBool("walking", false);
                return;
            }

            if (_waypoint.m_Nodes.Length == 0)
            {
                _animator.SetBool("walking", false);
                return;
            }

            _animator.SetBool("walking", true);
            FollowPath();

            UpdateSubject();
        }

        void FollowPath()
        {
            int before = _waypoint.GetNode(_currentPos, _movingBack);
            // Each step moves m_WalkSpeed*0.1 path units per second, scaled by time scale and by
            // freezing: speed 5 at time scale 1 with no freeze moves about 0.0083 per step.
            _currentPos += m_WalkSpeed * ((!_movingBack) ? 0.1f : -0.1f) * FIXED_FRAME * Time.timeScale * _frozenSpeed;
            int after = _waypoint.GetNode(_currentPos, _movingBack);
            if (_waypoint.m_IsLooped)
            {
                // Looped paths wrap around, e.g. 1.02 becomes 0.02 and -0.02 becomes 0.98.
                _currentPos = Mathf.Repeat(_currentPos, 1f);
            }

            else
            {
                // Running past either end flips direction and facing, and the clamp below puts the
                // walker back on the end point.
                if (_currentPos < 0f || _currentPos > 1f)
                {
                    _movingBack = !_movingBack;
                    _facingLeft = !_facingLeft;
                }


                _currentPos = Mathf.Clamp01(_currentPos);

            }

            // A node change, judged by GetNode before and after the step, fires that node's data
            // once.
            if (before != after)
            {
                OnEnterNode(_waypoint.GetNodeData(after));
            }
        }

        public void OnEnterNode(string data)
        {
            Debug.Log("OnEnterNode->" + data);

            // Data is split on '#': "2.5#roar" pauses for 2.5 seconds and sets the "roar" trigger.
            // Entries that parse to zero or less are set as trigger names.
            string[] animationTriggers = data.Split('#');
            for (int i = 0; i < animationTriggers.Length; ++i)
            {
                //The following code is so we can set data to be pause time rather than a trigger
                float pauseTime = 0.0f;
                float.TryParse(animationTriggers[i], NumberStyles.Float, CultureInfo.InvariantCulture, out pauseTime);
                if (pauseTime > 0.0f)
                {
                    _pauseTime = pauseTime;
                }
                else
                {
                    _animator.SetTrigger(animationTriggers[i]);
                }
            }
        }

        public void UpdateSubject(bool startPos = false)
        {
            if (_waypoint.m_Nodes != null && _waypoint.SegmentCount > 0)
            {
                // With startPos set, the inspector start position is used, mirrored for a reversed
                // path, so 0.2 reversed gives 0.8.
                float pos = (!startPos) ? _currentPos : (!m_ReversePath) ? m_StartPos : 1.0f - m_StartPos;
                Vector3 newPos = _waypoint.GetPosition(pos);

                // Only X follows the path; Y and Z keep the walker's current values.
                newPos.y = _walkSubject.position.y;
                newPos.z = _walkSubject.position.z;

                // In play mode the move goes through Rigidbody.MovePosition; outside play mode the
                // transform is set directly.
                if (Application.isPlaying)
                {
                    _rigidbody.MovePosition(newPos);
                }
                else
                {
                    _walkSubject.position = newPos;
                }
            }
        }

        public override void Die(bool detachAll = false, DeathBy deathBy = DeathBy.PROJECTILE)
        {
            base.Die(detachAll, deathBy);
        }
    }
}
