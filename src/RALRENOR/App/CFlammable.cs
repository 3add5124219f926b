/*
 * Models fire on an object as a state machine. Contact with burning neighbours drains an ignition
 * timer, and the object then moves through IGNITED and BURNING, where it spreads fire to whatever
 * it touches, and on to BURNT. Start hooks collision forwarders on child rigidbodies, so contacts
 * anywhere in the object fill the shared _touching list. While burning, SpreadFire calls Ignite on
 * each entry once per frame. SetState loads each state's starting timer, toggles the looping burn
 * sound and drives the Animator's Flame integer, while freezing projectiles, explosions and an
 * optional ignition switch force states from outside the normal timers.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App
{
	public class CFlammable : CSavedBehaviour 
	{
		/// <summary>
		/// The declaration order is relied on: SpreadFire and Extinguish compare states with &gt;
		/// IGNITING, and the numeric value is sent to the Animator and saved as an int, so
		/// reordering changes behaviour and the meaning of saved values.
		/// </summary>
		public enum State
		{
			UNLIT,
			IGNITING,
			IGNITED,
			BURNING,
			BURNT,
			FROZEN
		};
		
		[Space(10f), Header("CUSTOMIZABLE PROPERTIES:")]
		
		//=============================================================================================
		// PUBLIC CUSTOMIZABLE VARIABLES
		//=============================================================================================
		public State m_State;
		[Tooltip("Time the object must be touching a flame before igniting.")]
		public float m_TimeToIgnite = 0.10f;
		[Tooltip("Time it takes for the object to be engulfed in flames, during which time it can NOT catch other objects on fire -- unless this is a zombie.")]
		public float m_TimeToFullyIgnite = 0.25f;
		[Tooltip("Time object remains on fire before burning out.  Object will spread fire during this time.  Set to 0 for endless fire.")]
		public float m_TimeToBurn = 5f;

		public bool m_LightByExplosion = true;

		public bool m_AirVentCanExtinguish = true;
		
		public CSwitcher m_IgnitionSwitch;
		
		
		//=============================================================================================
		// PUBLIC PREFAB VARIABLES
		//=============================================================================================
		[Space(10f),Header("PREFAB PROPERTIES:")]
		public CGameEffect m_BurnEffect;
		public CGameEffect m_DestroyEffect;
		public Animator m_EffectsController;
		
		
		//=============================================================================================
		// PRIVATE VARIABLES
		//=============================================================================================
		private int _isIgniting = 0;
		/// <summary>
		/// Countdown for the current state; SetState loads it from the matching duration, and while
		/// IGNITING it is drained by Ignite and refilled by Update.
		/// </summary>
		private float _timeRemaining = 0;
		private Rigidbody _rigidbody;
		/// <summary>
		/// Flammables currently in contact with this object or its child bodies;
		/// FindOtherFlammables fills it without duplicates and SpreadFire prunes it.
		/// </summary>
		private List<CFlammable> _touching;
		private CGameManager _gm;
		private CZombieController _zombie;
		private CBreakable _breakable;
		private CFreezable _freezable;
		private GameObject _loopSFX;
		
		
		//=============================================================================================
		// SAVABLE PROPERTIES COMPILED/GENERATED
		//=============================================================================================
		public override string GetComponentName()
		{
			return "CFlammable";
		}
		
		/// <summary>
		/// The order of this array is the save format and must match the indices SetValues reads.
		/// </summary>
		public override string[] GetValues()
		{
			return new string[] { 
				"" + ((int)m_State),
				m_TimeToIgnite.ToString(CultureInfo.InvariantCulture),
				m_TimeToFullyIgnite.ToString(CultureInfo.InvariantCulture),
				m_TimeToBurn.ToString(CultureInfo.InvariantCulture),
				BoolToString(m_LightByExplosion),
				BoolToString(m_AirVentCanExtinguish),
				TransformToPath(m_IgnitionSwitch)
			};
		}
		
		/// <summary>
		/// Ends with SetState so the loaded state's timer, sound and animator value are applied,
		/// not just the field.
		/// </summary>
		public override void SetValues(string[] values)
		{
			m_State = (State)int.Parse(values[0]);
			m_TimeToIgnite = float.Parse(values[1], CultureInfo.InvariantCulture);
			m_TimeToFullyIgnite = float.Parse(values[2], CultureInfo.InvariantCulture);
			m_TimeToBurn = float.Parse(values[3], CultureInfo.InvariantCulture);
			m_LightByExplosion = StringToBool(values[4]);
			m_AirVentCanExtinguish = StringToBool(values[5]);
			
			// Only the CSwitch component of the resolved transform is kept; an unresolved path
			// gives null, which turns off the switch check in Update.
			PathToTransform(values[6], xform => 
			{
				m_IgnitionSwitch = xform != null ? xform.GetComponent<CSwitch>() : null;
			});
			
			SetState(m_State);
		}

		
		//=============================================================================================
		// INITIALIZATION
		//=============================================================================================
		void Start()
		{
			_touching = new List<CFlammable>();
			_gm = CRequired.Lookup<CGameManager>();
			_breakable = GetComponentInParent<CBreakable>();
			_zombie = GetComponentInParent<CZombieController>();
			_freezable = GetComponent<CFreezable>();

			FindRigidbody();

			// Each child rigidbody other than this object's own gets a CCollisionDelegate, reused
			// if present, that forwards its contacts here, so fire spreads from any part of a
			// compound object.
			Rigidbody[] rbodies = GetComponentsInChildren<Rigidbody>();
			for(int i = 0; i < rbodies.Length; ++i)
			{
				if (rbodies[i].transform != transform)
				{
					CCollisionDelegate cd = rbodies[i].gameObject.GetComponent<CCollisionDelegate>();
					if (cd == null)
					{
						cd = rbodies[i].gameObject.AddComponent<CCollisionDelegate>();
					}

					cd.onTriggerEnter += OnTriggerEnter;
					cd.onCollisionEnter += OnCollisionEnter;
					cd.onTriggerExit += OnTriggerExit;
					cd.onCollisionExit += OnCollisionExit;
				}
			}

			if (m_EffectsController == null)
			{
				m_EffectsController = GetComponentInChildren<Animator>();
			}
			
			// Applies the serialized state now that _zombie, _breakable and the animator are
			// known.
			SetState(m_State);
		}


		void FindRigidbody()
		{
			_rigidbody = GetComponentInChildren<Rigidbody>();
		}

		void OnDestroy()
		{
			if (Application.isPlaying)
			{
				// Going UNLIT destroys the looping burn sound before this object goes away.
				SetState(State.UNLIT);
				
				if (m_EffectsController != null)
				{
					// The effects Animator is moved out to the parent so it outlives this object;
					// CAutoDestroyParticles then removes it once all its particle systems have
					// died.
					m_EffectsController.transform.SetParent(transform.parent);
					m_EffectsController.gameObject.AddComponent<CAutoDestroyParticles>();
					m_EffectsController.enabled = true;
				}
			}
		}
		
		//=============================================================================================
		// STATE STUFF
		//=============================================================================================
		public void BlastedByExplosion()
		{
			if (m_LightByExplosion)
			{
				SetState(State.BURNING);
			}
			else
			{
				// You get to run a little bit.  Woo hoo!
				SetState(State.IGNITING);
				// SetState has just loaded m_TimeToIgnite, so halving it turns, for example, 0.10
				// s into 0.05 s of further contact before IGNITED.
				_timeRemaining *= 0.5f;
			}
		}
		
		/// <summary>
		/// With breakIfBurnt false, BURNT disables this component instead of breaking the
		/// CBreakable; Extinguish relies on that.
		/// </summary>
		public void SetState(State state, bool breakIfBurnt = true)
		{
			switch(state)
			{
				case State.UNLIT:
					UseBurningEffect(false);
					break;
					
					
				case State.IGNITING:
					UseBurningEffect (false);
					_timeRemaining = m_TimeToIgnite;
					break;
					
					
				case State.IGNITED:
					UseBurningEffect (true);
					_timeRemaining = m_TimeToFullyIgnite;
					break;
					
					
				case State.BURNING:
					UseBurningEffect (true);
					_timeRemaining = m_TimeToBurn;
					
					// A burning zombie dies at once, using this component's destroy effect as its
					// splat effect when one is set.
					if (_zombie != null)
					{
						if (m_DestroyEffect != null)
						{
							_zombie.m_ZombieSplatFXPrefab = m_DestroyEffect;
						}

						_zombie.Die(false, CZombieController.DeathBy.PROJECTILE);
					}
					break;
					
					
				case State.BURNT:
					UseBurningEffect(false);

					if (_breakable != null && breakIfBurnt)
					{
						if (m_DestroyEffect != null)
						{
							_breakable.m_DestroyEffect = m_DestroyEffect;
						}

						_breakable.Break(true);
					}
					else
					{
						// Without a breakable, disabling the component stops Update, so the burnt
						// state is final unless something re-enables it.
						enabled = false;
					}

					break;

				case State.FROZEN:
					UseBurningEffect(false);
					break;
			}
			
			m_State = state;
			
			if (m_EffectsController != null)
			{
				// The animator is re-enabled on every change so a disabled controller still picks
				// up the new Flame value.
				m_EffectsController.enabled = true;
				m_EffectsController.SetInteger("Flame", (int)m_State);
			}
		}
		
		private void UseBurningEffect(bool use)
		{
			if (use)
			{
				// Only one looping sound exists at a time, so going from IGNITED to BURNING keeps
				// the sound already playing.
				if (_loopSFX == null && m_BurnEffect)
				{
					_loopSFX = m_BurnEffect.Activate(transform, Vector3.zero).m_SFX;
				}
			}
			else
			{
				if (_loopSFX != null)
				{
					Destroy(_loopSFX);
					_loopSFX = null;
				}
			}
		}
		
		
		//=============================================================================================
		// FIREY UPDATES
		//=============================================================================================
		void Update()
		{
			if (_gm.IsPaused)
			{
				return;
			}
			
			if (m_State == State.FROZEN)
			{
				return;
			}

			if (m_State == State.IGNITED)
			{
				_timeRemaining -= Time.deltaTime;

				// Zombies already spread fire while IGNITED, as the m_TimeToFullyIgnite tooltip
				// allows.
				if (_zombie != null)
				{
					SpreadFire();
				}
				
				if (_timeRemaining <= 0f)
				{
					SetState(State.BURNING);
				}
			}
			
			if (m_State == State.BURNING)
			{
				SpreadFire();
				
				// An m_TimeToBurn of 0 skips the countdown, so the object burns forever.
				if (m_TimeToBurn > 0)
				{
					_timeRemaining -= Time.deltaTime;
					
					// If we're done burning, mark us as burned, and break.
					if (_timeRemaining <= 0)
					{
						SetState(State.BURNT);
					}
				}
			}

			// The switch overrides the timers every frame. While it is on, re-entering BURNING
			// reloads _timeRemaining, so the fire never burns out. While it is off, any state
			// other than UNLIT is set to BURNT.
			if (m_IgnitionSwitch != null)
			{
				if (m_IgnitionSwitch.CurrentState)
				{
					SetState(State.BURNING);
				}
				else if (m_State != State.UNLIT)
				{
					SetState(State.BURNT);
				}
			}
			
			if (m_State == State.IGNITING)
			{
				// Each Ignite call raises _isIgniting by one and each frame here lowers it by one,
				// so it goes negative only after more frames than Ignite calls. The timer then
				// recovers at a quarter of real time: with m_TimeToIgnite 0.10 and 0.04 s left,
				// more than 0.24 s away from flame returns the object to UNLIT.
				_isIgniting--;
				
				if (_isIgniting < 0)
				{
					_timeRemaining += Time.deltaTime * 0.25f;
					if (_timeRemaining > m_TimeToIgnite)
					{
						SetState(State.UNLIT);
					}
				}
			}
		}
		
		
		//=============================================================================================
		// SPREADING FIRE
		//=============================================================================================
		void SpreadFire()
		{
			// The rigidbody is looked up again when missing, because Ignite on neighbours and this
			// object's own spreading depend on it.
			if (_rigidbody == null)
			{
				FindRigidbody();
			}

			// Drops destroyed entries, entries without a rigidbody and entries already past
			// IGNITING; a dropped neighbour comes back only through a later enter event.
			_touching.RemoveAll( f => f == null || f._rigidbody == null || f.m_State > State.IGNITING );

			for(int i = 0, n = _touching.Count; i < n; ++i)
			{
				// Ignite runs once per frame for each burning neighbour, so two burning neighbours
				// drain the target's ignition timer twice as fast.
				_touching[i].Ignite();
			}
		}
		
		void OnTriggerEnter(Collider other)
		{
			FindOtherFlammables(other, true);
		}
		
		void OnCollisionEnter(Collision col)
		{
			FindOtherFlammables(col.collider, true);
		}
		
		void OnTriggerExit(Collider other)
		{
			FindOtherFlammables(other, false);
		}
		
		void OnCollisionExit(Collision col)
		{
			if (col.collider != null)
			{
				FindOtherFlammables(col.collider, false);
			}
		}
		
		void FindOtherFlammables(Collider other, bool add)
		{
			// Catch Other Flammable Stuff
			CFlammable otherFlammable = other.transform.GetComponentInParent<CFlammable>();
			// The flammable is searched on the collider's object and its ancestors, so contact
			// with a child collider counts for the owning object.
			if (otherFlammable != null)
			{
				if(add)
				{
					if(!_touching.Contains(otherFlammable))
					{
						_touching.Add(otherFlammable);
					}
				}
				else
				{
					if (_touching.Contains(otherFlammable))
					{
						_touching.Remove(otherFlammable);
					}
				}
			}

			// Catch Other Freezer Stuff
			CProjectile projectileOther = other.transform.GetComponent<CProjectile>();
			// Freezing projectiles extinguish on both entering and leaving contact.
			if (projectileOther != null && projectileOther.m_FreezeTime > 0)
			{
				Extinguish(projectileOther.m_FreezeTime);
			}
		}
		
		
		//=============================================================================================
		// IGNITION FUNCTIONS
		//=============================================================================================
		public void Ignite () 
		{
			// An object with no rigidbody cannot catch fire; its state is forced to UNLIT
			// directly, bypassing SetState and its effects.
			if (_rigidbody == null)
			{
				m_State = State.UNLIT;
			}
			else 
			{	
				// An UNLIT object first enters IGNITING, which loads m_TimeToIgnite, and this same
				// call then starts draining it.
				if (m_State == State.UNLIT)
				{
					SetState(State.IGNITING);
				}
				
				if (m_State == State.IGNITING)
				{
					_isIgniting++;
					_timeRemaining -= Time.deltaTime;
					
					_rigidbody.WakeUp();

					if (_timeRemaining <= 0 )
					{
						SetState(State.IGNITED);
					}
				}
			}
		}

		/// <summary>
		/// Leaves the state alone while a CFreezable reports frozen. Otherwise an UNLIT zombie is
		/// frozen for freezeTime, IGNITING goes back to UNLIT, and any later state, FROZEN
		/// included, becomes BURNT without breaking, which disables the component.
		/// </summary>
		public void Extinguish(float freezeTime)
		{
			if (_freezable == null || !_freezable.IsFrozen)
			{
				Debug.Log ("Extinguish: " + m_State + " " + name);
				if (m_State == State.UNLIT)
				{
					if (_zombie != null)
					{
						_zombie.Freeze(freezeTime);
					}
				} else {
					SetState(m_State > State.IGNITING ? State.BURNT : State.UNLIT, false);
				}
			}
			
			// The timer is cleared in every case, the frozen one included.
			_timeRemaining = 0f;
		}
	}
}
