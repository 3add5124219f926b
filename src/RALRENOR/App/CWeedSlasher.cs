/*
 * Drives a sawblade that is fired as a CProjectile and becomes a dynamic rigidbody it steers
 * itself after a ricochet off one of four scene and geometry layers. Start hooks
 * CProjectile.OnRicochet, and returning false there skips the projectile's default hit handling;
 * after that, CProjectile.LateUpdate no longer moves the non-kinematic body. FixedUpdate pushes
 * and spins the body in a direction that flips every 1.5 s, or at once after 0.25 s of
 * near-stillness, and turns the child mesh faster at higher speeds. A looping sound from
 * m_ContinuousFX follows pause and level-complete properties and is destroyed on disable.
 */
namespace RALRENOR.App
{
    using Framework;

    using UnityEngine;

    /// <summary>
    /// Sawblade UFO which bounces around.
    /// </summary>
    public class CWeedSlasher : MonoBehaviour
    {
        public CGameEffect m_ContinuousFX;
        public CGameEffect m_CollisionFX;
        private GameObject _loopSFX;


        private Rigidbody _body;
        /// <summary>
        /// Layers whose hits hand control of the blade to this component.
        /// </summary>
        private int _layerMask;


        private CProjectile _projectile;


        /// <summary>
        /// Stays 0 until OnRicochet sets it to ±1, so the torque and forces are zero until then;
        /// flipping 0 leaves it 0.
        /// </summary>
        private float _direction;
        private float _timeRemaining;
        /// <summary>
        /// Seconds spent moving slower than 1 unit per second.
        /// </summary>
        private float _stuckTime;
        private Transform _mesh;
        private Vector3 _meshRotation;

        /// <summary>
        /// TURN and FORWARD are scaled by _direction (+1 or -1) each physics step.
        /// </summary>
        private Vector3 TURN = new Vector3(0, 0, 30);
        private Vector3 FORWARD = new Vector3(1, 0, 0);

        public CPropertyBool m_PausePropertyRef;
        public CPropertyBool m_CompletedLevelPropertyRef;




        /// <summary>
        /// Needs a CProjectile on the same object and a MeshRenderer among its children.
        /// </summary>
        void Start()
        {
            _body = GetComponent<Rigidbody>();
            _layerMask = LayerMask.GetMask("SceneColliders", "DynamicSceneColliders", "DynamicGeometry", "StaticGeometry");


            _projectile = GetComponent<CProjectile>();
            _projectile.OnRicochet += OnRicochet;
            _mesh = GetComponentInChildren<MeshRenderer>().transform;
            _meshRotation = _mesh.localEulerAngles;

            if (m_ContinuousFX)
            {
                // The property subscriptions happen only when the effect exists, matching the
                // unsubscriptions in OnDisable.
                _loopSFX = m_ContinuousFX.Activate(transform, Vector3.zero).m_SFX;
                if (m_PausePropertyRef != null) m_PausePropertyRef.Subscribe(PausedHandlder);
                if (m_CompletedLevelPropertyRef != null) m_CompletedLevelPropertyRef.Subscribe(LevelCompletedHandlder);
            }
        }

        /// <summary>
        /// Pause toggles the loop on and off; level completion, below, only silences it.
        /// </summary>
        private void PausedHandlder(RALRENOR.Framework.CProperty<bool> pProp)
        {
            if (pProp.Value)
            {
                _loopSFX.SetActive(false);
            }
            else
            {
                _loopSFX.SetActive(true);
            }
        }

        private void LevelCompletedHandlder(RALRENOR.Framework.CProperty<bool> pProp)
        {
            if (pProp.Value)
            {
                _loopSFX.SetActive(false);
            }
        }

        void OnDisable()
        {
            if (m_ContinuousFX)
            {
                if (m_PausePropertyRef != null) m_PausePropertyRef.Unsubscribe(PausedHandlder);
                if (m_CompletedLevelPropertyRef != null) m_CompletedLevelPropertyRef.Unsubscribe(LevelCompletedHandlder);
            }
            Destroy(_loopSFX);
        }

        void OnDestroy()
        {
            if (_projectile != null)
            {
                _projectile.OnRicochet -= OnRicochet;
            }

        }

        void  FixedUpdate ()
        {

            if (!_body.isKinematic)
            {
                if (_body.IsSleeping())
                    _body.WakeUp();

                // Torque about z and a world-space x impulse, both signed by _direction.
                _body.AddTorque(TURN * _direction, ForceMode.Acceleration);
                _body.AddForce(FORWARD * _direction, ForceMode.Impulse);

                float speedSQ = _body.velocity.sqrMagnitude;
                // A squared speed below 1 means speed below 1. After 0.25 s of that,
                // _timeRemaining is zeroed, so the same step flips direction.
                if (speedSQ < 1)
                {
                    _stuckTime += Time.deltaTime;
                    if (_stuckTime >= 0.25f)
                    {
                        _timeRemaining = _stuckTime = 0;
                    }
                }
                else //change spinning blade rotation
                {
                    // The mesh turns faster with squared speed. For example, a speed of 3 gives (9
                    // + 5) = 14 degrees per step, signed by direction.
                    _meshRotation.y -= (speedSQ + 5) * _direction;
                    _mesh.localEulerAngles = _meshRotation;
                }

                _timeRemaining -= Time.deltaTime;  //time until switching directions
                if (_timeRemaining <= 0f)
                {
                    _timeRemaining = 1.5f;
                    _direction *= -1;
                }

                Quaternion fwd = transform.rotation;
                // Turns a further 3 degrees about z each frame, with the direction of travel.
                fwd *= Quaternion.Euler(0f, 0f, 3.0f * _direction);
                transform.rotation = fwd;
                _body.MoveRotation(transform.rotation);
            }
        }

        void OnCollisionEnter(Collision col)
        {
            // Bounces away along the first contact normal with an impulse of 2.
            _body.AddForce(col.contacts[0].normal * 2, ForceMode.Impulse);
        }

        void OnCollisionStay(Collision col)
        {
        }


        /// <summary>
        /// Plays the collision effect on every hit. A hit on a masked layer makes the body dynamic,
        /// locks it to the XY plane with spin only about z, kicks it upward, takes its direction
        /// from the sign of the projectile's x velocity (Mathf.Sign gives 1 for 0), and resets the
        /// timers. It then returns false. Hits on other layers return true, leaving the hit to
        /// CProjectile.
        /// </summary>
        bool OnRicochet(CProjectile projectile, RaycastHit hit)
        {
            if (m_CollisionFX)
            {
                m_CollisionFX.Activate(transform, Vector3.zero);
            }

            int bit = 1 << hit.collider.gameObject.layer;
            if ((bit & _layerMask) != 0) //full control
            {
                _body.isKinematic = false;
                _body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;
                _body.AddForce(Vector3.up * 20, ForceMode.Impulse);
                _direction = Mathf.Sign(projectile.GetVelocity().x);
                _timeRemaining = 1.5f;
                _stuckTime = 0;
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
