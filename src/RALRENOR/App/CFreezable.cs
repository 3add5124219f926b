/*
 * Freezes its object for a while when a projectile carrying a freeze time hits it, and thaws it
 * when that time runs out. A hit runs TakeHit, then Freeze, then SetFrozen, which pushes the
 * frozen state to the effect animator, the CFlammable and the m_ForceOff flag of each mechanism
 * found on the same object in Start. Update counts the time down and calls UnFreeze when it
 * reaches zero.
 */
using RALRENOR.Framework;
using UnityEngine;

namespace RALRENOR.App
{
	public class CFreezable : MonoBehaviour
	{
		public Animator m_EffectAnimator;

		[Tooltip("If an animator is present, a bool parameter 'Frozen' will be set to match the state of this component.")]
		public Animator m_Animator;

		public string m_Status;

		private bool _isFrozen;
		private float _freezeTime;
		private int _projectileLayer;
		
		private CFlammable _flammable;
		private CDoor _door;
		private CTurning _turning;
		private CMoving _moving;
		private CAirVent _airVent;
		private CSwitch _switch;
		private CSequencer _sequencer;

		public bool IsFrozen
		{
			get { return _isFrozen; }
		}
		
		void Start()
		{
			// Only colliders on this layer can freeze the object.
			_projectileLayer = LayerMask.NameToLayer("Projectile");

			_flammable	= GetComponent<CFlammable>();
			_moving 	= GetComponent<CMoving>();
			_door 		= GetComponent<CDoor>();
			_turning 	= GetComponent<CTurning>();
			_airVent 	= GetComponent<CAirVent>();
			_switch 	= GetComponent<CSwitch>();
			_sequencer 	= GetComponent<CSequencer>();

			// Falls back to the first Animator on this object or its children.
			if(m_Animator == null)
				m_Animator = GetComponentInChildren<Animator>();
		}
		
		void OnCollisionEnter(Collision col)
		{
			TakeHit(col.collider);
		}
		
		void OnTriggerEnter(Collider other)
		{
			TakeHit(other);
		}

		/// <summary>
		/// Trigger exits count as hits too, so a projectile passing through a trigger freezes the
		/// object on entry and again on exit, restarting the timer.
		/// </summary>
		void OnTriggerExit(Collider other)
		{
			TakeHit(other);
		}

		void TakeHit(Collider hitBy)
		{
			if(hitBy.gameObject.layer != _projectileLayer)
				return;
			
			CProjectile projectile = hitBy.GetComponentInParent<CProjectile>();
			
			// Projectiles with a zero or negative freeze time leave the object alone.
			if(projectile != null && projectile.m_FreezeTime > 0)
			{
				Freeze(projectile.m_FreezeTime);
			}
		}
		
		private void SetFrozen(bool frozen)
		{
			m_Status = frozen ? "Frozen" : "Not Frozen";
			
			_isFrozen = frozen;

			/// APPLY FROST EFFECT
			if(m_EffectAnimator != null)
			{
				// The frost look is the Flame value of FROZEN; unfreezing sets UNLIT regardless of
				// any earlier flame state.
				m_EffectAnimator.SetInteger("Flame", frozen ? (int)CFlammable.State.FROZEN : (int)CFlammable.State.UNLIT);
			}

			/// REMOVE FLAME EFFECT IF ANY
			if(_flammable != null)
			{
				if(frozen)
					_flammable.SetState(CFlammable.State.FROZEN);
				else
					_flammable.SetState(CFlammable.State.UNLIT);
			}
		
			/// OVERRIDE MECHANICS
			{
				if(_moving != null)
				{
					_moving.m_ForceOff = frozen;
				}
				
				if(_door != null)
				{
					_door.m_ForceOff = frozen;
				}
				
				if(_turning != null)
				{
					_turning.m_ForceOff = frozen;
				}

				if(_airVent != null)
				{
					_airVent.m_ForceOff = frozen;
				}

				if(_switch != null)
				{
					_switch.m_ForceOff = frozen;
				}

				if(_sequencer != null)
				{
					_sequencer.m_ForceOff = frozen;
				}
			}
			
			/// ANIMATOR PARAM
			{
				if(m_Animator != null)
				{
					m_Animator.SetBool("Frozen", frozen);
				}
			}

		}
		
		public void Freeze(float time)
		{
			Debug.Log("FREEZE: " + name);
			SetFrozen(true);
			// A negative time is stored as float.MaxValue, which the countdown in Update does not
			// run out in practice. A new Freeze replaces the remaining time rather than adding to
			// it.
			_freezeTime = time < 0 ? float.MaxValue : time;
			
			/// FFFFFREEEEEEEZE!
			Rigidbody rigidbody = GetComponentInChildren<Rigidbody>();
			// Needs a Rigidbody on this object or a child. It stops movement, halves spin and
			// wakes the body so the change takes effect.
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity *= 0.5f;
			rigidbody.WakeUp();

			if(_flammable != null)
			{
				// Passes the requested time unchanged, including a negative one.
				_flammable.Extinguish(time);			
			}
		}
		
		public void UnFreeze()
		{
			SetFrozen(false);
		}
		
		protected virtual void Update()
		{
			if(_isFrozen)
			{
				_freezeTime -= Time.deltaTime;
				
				if(_freezeTime <= 0)
				{
					UnFreeze();
				}
			}
		}
	}
}
