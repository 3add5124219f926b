/*
 * Pushes or pulls non-kinematic rigidbodies inside a trapezoid in front of the object, can set
 * flammables on fire, and saves its settings as strings. Blowing() combines the suction, switch
 * and forced-off flags into a direction of -1, 0 or 1. Update maps that direction to the animator
 * and a looping effect, and FixedUpdate applies forces through ApplyForce. The parallel lists
 * _invalidRB and _invalidate persist across physics steps and give each body a cooldown between
 * pushes.
 */
using RALRENOR.Framework;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace RALRENOR.App
{
	public class CAirVent : CSavedBehaviour
	{
		[Header("CUSTOMIZABLE PROPERTIES:")]
		[Range( 0.0f, 50.0f )]
		[Space(10)]
		public float m_Range;

		[Range( 0.0f, 50.0f )]
		public float m_WidthStart;
		
		[Range( 0.0f, 50.0f )]
		public float m_WidthEnd;

		[Range( 0.0f, 50.0f )]
		[Tooltip("Controls how strongly objects are pushed/pulled by the AirVent")]
		public float m_Force;

		[Tooltip("Objects are swept into the AirVent instead of being pushed away.")]
		public bool m_Suction;

		[Tooltip("A CSwitch or CSequencer to control the AirVent")]
		public CSwitcher m_Switch;

		[Tooltip("Normally switches can turn off the AirVent.  This option reverses the flow when the switch is on.")]
		public bool m_SwitchReversesFlow;

		[Tooltip("This option turns the AirVent into a flame thrower, setting things within range on fire.")]
		public bool m_IgniteFlammables;

		[Header("PREFAB PROPERTIES:")]
		[Space(10)]
		[Tooltip("AirVent sets an integer parameter 'Blowing' to: 1=Blowing, 0=Off, -1=Sucking, 2=Blowing FIre")]
		public Animator m_EffectsController;
		public CGameEffect m_AirVentFX;
		public CGameEffect m_FireVentFX;

		public string m_Status;

		private GameObject _loopSFX;

		private List<Rigidbody>			_invalidRB = new List<Rigidbody>();
		/// <summary>
		/// _invalidate[i] belongs to _invalidRB[i]. A positive value counts down the remaining
		/// physics passes; at zero or below the body can be picked for a push.
		/// </summary>
		private List<int>				_invalidate = new List<int>();

		/// <summary>
		/// CFreezable sets this while its object is frozen; it overrides every other input and
		/// stops the vent.
		/// </summary>
		[HideInInspector] public bool m_ForceOff = false;

		#region Save Support
		
		public override string GetComponentName()
		{
			return "CAirVent";
		}
		
		public override string[] GetValues()
		{
			// The slot order is the save format. SetValues reads the same indices, so both methods
			// must change together.
			string[] s = new string[8];
			s[0] = m_Range.ToString(CultureInfo.InvariantCulture);
			s[1] = m_WidthStart.ToString(CultureInfo.InvariantCulture);
			s[2] = m_WidthEnd.ToString(CultureInfo.InvariantCulture);
			s[3] = TransformToPath(m_Switch);
			s[4] = m_Force.ToString(CultureInfo.InvariantCulture);
			s[5] = BoolToString( m_Suction );
			s[6] = BoolToString( m_SwitchReversesFlow );
			s[7] = BoolToString( m_IgniteFlammables );
			return s;
		}
		
		public override void SetValues(string[] values)
		{
			m_Range = float.Parse(values[0], CultureInfo.InvariantCulture);
			m_WidthStart = float.Parse(values[1], CultureInfo.InvariantCulture);
			m_WidthEnd = float.Parse(values[2], CultureInfo.InvariantCulture);
			// The switch is stored as a path. SetSwitch receives the resolved transform and falls
			// back to this object's own CSwitcher when it is null.
			PathToTransform(values[3], SetSwitch);
			m_Force = float.Parse(values[4], CultureInfo.InvariantCulture);
			m_Suction = StringToBool( values[5] );
			m_SwitchReversesFlow = StringToBool( values[6] );
			m_IgniteFlammables = StringToBool( values[7] );
		}

		private void SetSwitch( Transform xform )
		{
			if (xform == null)
				m_Switch = GetComponent<CSwitcher>();
			else
				m_Switch = xform.GetComponent<CSwitcher>();
		}
		
		#endregion

		#region Unity Functions
		void OnDestroy()
		{
			_invalidRB.Clear();
			_invalidRB = null;
			_invalidate.Clear();
			_invalidate = null;
		}
		#endregion

		#region AirVent Functions

		private int Blowing()
		{
			if( m_ForceOff )
				return 0;

			int blowing = m_Suction ? -1 : 1;

			if (m_Switch != null)
			{
				if (m_SwitchReversesFlow)
				{
					// With reversal, switch off keeps the base direction and switch on flips it;
					// without reversal, switch off stops the vent. For example, suction with
					// reversal and the switch on gives +1, which is blowing.
					return( !m_Switch.CurrentState ? blowing : -blowing );
				}
				return( !m_Switch.CurrentState ? 0 : blowing );
			}

			return blowing;
		}

		private void Update()
		{
			int blowing = Blowing();
			bool isBlowing = (blowing != 0);
			
			if (m_EffectsController != null)
				m_EffectsController.SetInteger("Blowing", blowing * (m_IgniteFlammables ? 2 : 1));

			if (isBlowing)
			{
				// The loop effect starts once when blowing begins and is destroyed when it stops;
				// an effect that is already running is kept.
				if (_loopSFX == null)
				{
					if ( m_IgniteFlammables)
					{
						if (m_FireVentFX)
							_loopSFX = m_FireVentFX.Activate(transform, Vector3.zero).m_SFX;
					}
					else
					{
						if (m_AirVentFX)
							_loopSFX = m_AirVentFX.Activate(transform, Vector3.zero).m_SFX;
					}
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
		
		private void FixedUpdate()
		{
			int blowing = Blowing();
			
			m_Status = m_ForceOff ? "FORCED OFF" : blowing == 0 ? "OFF" : blowing >= 0 ? "BLOWING" : "SUCKING";

			if( blowing != 0 )
			{
				ApplyForce(blowing);
			}
		}

		void ApplyForce(int blowing)
		{
			// Casts two rays per unit of the wider end. For example, widths 1.2 and 3 give cnt 6;
			// with both widths at zero nothing is cast.
			int cnt = Mathf.CeilToInt(Mathf.Max(m_WidthEnd,m_WidthStart)*2.0f);

			if(cnt == 0)
				return;

			Vector3 sPer = new Vector3(m_WidthStart/cnt, 0.0f);
			Vector3 ePer = new Vector3(m_WidthEnd/cnt, 0.0f);
			Vector3 sStart = new Vector3(-m_WidthStart * 0.5f, 0.0f);
			Vector3 eStart = new Vector3(-m_WidthEnd * 0.5f,m_Range);
			RaycastHit hitInfo;

			Dictionary<Rigidbody, Vector3 >	dir = new Dictionary<Rigidbody, Vector3>();
						
			for (int i = 0; i < cnt; i++)
			{
				// Rays run from the local X line at y 0 to the line at y m_Range. With a start
				// width of 3 and cnt 6, the starts sit at x -1.5, -1.0 ... 1.0.
				Vector3 from = transform.TransformPoint(sStart + (sPer * i) );
				Vector3 to = transform.TransformPoint(eStart + (ePer * i) );
			
				if (Physics.Linecast(from, to, out hitInfo))
				{
					Rigidbody rb = hitInfo.rigidbody;
					if (rb != null)
					{
						// exists means another ray in this pass has already collected this body.
						bool exists = dir.ContainsKey(rb);

						if (rb.isKinematic == false)
						{
							if (_invalidRB.Contains(rb) == false)
							{
								_invalidRB.Add(rb);
								_invalidate.Add(0);
							}
							int idx = _invalidRB.IndexOf(rb);

							if ( _invalidate[idx] <= 0)
							{
								// The cooldown grows as the hit gets closer. With range 10 and a
								// hit at 4, ceil(6*0.15+1.5) gives 3; the sign is flipped when the
								// push lands, and the counter then drops by one per pass, so the
								// body is pushed again on the fourth pass after this one.
								_invalidate[idx] = -Mathf.CeilToInt((m_Range - hitInfo.distance) * 0.15f + 1.5f);

								if (exists )
								{
									// When several rays hit one body, their directions are blended
									// pairwise into one push.
									dir[rb] = (dir[rb] + (to-from)) * 0.5f;
								}
								else
								{
									dir.Add(rb,to-from);
								}
							}
						}
						// Ignition is tried for each ray whose body is not yet in dir. That
						// includes every hit on a kinematic body or a body in cooldown, since
						// neither ever enters dir.
						if (!exists && m_IgniteFlammables)
						{
							CFlammable flammable = rb.GetComponentInParent<CFlammable>();
							if( flammable != null && flammable.enabled )
							{
								flammable.Ignite();
							}
						}
					}
				}
			}

			// The counters only tick while the vent runs, because ApplyForce is skipped when the
			// vent is off.
			for (int i = 0, ilen = _invalidate.Count; i < ilen; i++)
			{
				if (_invalidate[i] > 0)
				{
					_invalidate[i] = _invalidate[i] - 1;
				}
			}

			foreach (KeyValuePair<Rigidbody,Vector3> pair in dir)
			{
				Rigidbody rb = pair.Key;
				int idx = _invalidRB.IndexOf(rb);
				if ( _invalidate[idx] <= 0)
				{
					Vector3 wind = pair.Value;
					// The ray direction is scaled by ±1 and m_Force, so force 10 gives a velocity
					// change of 2. Z is cleared, so the push never changes a body's world Z
					// velocity.
					wind = wind.normalized * blowing * m_Force * 0.2f;
					wind.z = 0.0f;
					rb.AddForce(wind, ForceMode.VelocityChange);
					// Spin is cut by a fifth on each push.
					rb.angularVelocity = rb.angularVelocity * 0.8f;
					// Arms the cooldown by turning the negative length positive.
					_invalidate[idx] = _invalidate[idx] * -1;
				}
			}
		}
		#endregion
	}
}
