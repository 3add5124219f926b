/*
 * A physical switch that changes state when hit by a projectile, touched by a zombie, blasted by
 * an explosion, or while objects stand on it. Collision and trigger callbacks go through TakeHit
 * to TriggerSwitch, which applies m_Effect through SetState. SetState also shows the on or off
 * effect object. After a trigger, a 6-frame counter, decremented in Update, blocks new hits. A
 * chained switch can be combined into CurrentState, and its changes are passed on to this switch's
 * listeners.
 */
using UnityEngine;
using System.Collections.Generic;
using RALRENOR.App;

namespace RALRENOR.Framework
{
///----------------------------------------------------------
[SelectionBase]
public class CSwitch : CSwitcher
{
    [Header("CUSTOMIZABLE PROPERTIES:")]
    [SerializeField] [Space(10)] public bool        m_DefaultState;
    [SerializeField]           public Effect        m_Effect;
    [SerializeField]           public Cause         m_Cause;
	[SerializeField]           public bool          m_BulletsBounce;

    [SerializeField]           public CSwitch       m_ChainedSwitch;
    [SerializeField]           public SwitchBehavior m_ChainedBehavior;

    [Space(10)]
    [Header("PREFAB PROPERTIES:")]
    public GameObject m_TurnOnEffect;
    public GameObject m_TurnOffEffect;
    
    GameObject _effectON;
    GameObject _effectOFF;
    
    List<Rigidbody> _standingOn = new List<Rigidbody>();
    int _invulnerable;
    bool _forceOff;

///----------------------------------------------------------
public enum Cause
{
    WHEN_HIT_BY_PROJECTILE,
    WHEN_TOUCHED_BY_ZOMBIE,
    WHEN_BLASTED_BYEXPLOSION,
    WHILE_STOOD_ON_BY_OBJECT
}

public enum Effect
{
    TURN_ON,
    TURN_OFF,
    TOGGLE
}

public enum SwitchBehavior
{
    INVERT,
    FORCE_ON,
    FORCE_OFF
}

///----------------------------------------------------------
public override string GetComponentName() { return "CSwitch"; }

public override string[] GetValues() {
    return new string[] {
        BoolToString(m_DefaultState),
        ((int)(m_Effect)).ToString(),
        ((int)(m_Cause)).ToString(),
		BoolToString(m_BulletsBounce),
        TransformToPath(m_ChainedSwitch),
        ((int)(m_ChainedBehavior)).ToString()
    };
}

///----------------------------------------------------------
public override void SetValues(string[] values)
{
        // Accepts three to six entries. The bounce flag is read only when a fourth entry exists,
        // and the chain needs both a fifth and a sixth.
        m_DefaultState = StringToBool(values[0]);
        m_Effect = (Effect)int.Parse(values[1]);
        m_Cause = (Cause)int.Parse(values[2]);
		if (values.Length > 3) {
			m_BulletsBounce = StringToBool(values[3]);
		}
        if (values.Length > 4) {
            // Start runs from SetChainedSwitch once the path resolves, and from the else branch
            // when there is no chain.
            PathToTransform(values[4], SetChainedSwitch);
            m_ChainedBehavior = (SwitchBehavior)int.Parse(values[5]);
        }
        else {
            Start();
        }
}

///----------------------------------------------------------
void SetChainedSwitch(Transform xform)
{
	Debug.Log("SetChainedSwitch: "+xform);
	if (xform != null) {
        m_ChainedSwitch = xform.GetComponent<CSwitch>();
        m_ChainedSwitch.OnStateChange += ChainedSwitchState;
    }
    Start();
}

///----------------------------------------------------------
void Start()
{
    // Pre-setting the opposite state makes the next SetState see a change, so the default's effect
    // objects and listeners always fire at startup.
    _currentState = !m_DefaultState;
    SetState(m_DefaultState);
}

///----------------------------------------------------------
public override bool CurrentState
{
    get {
      // The chained switch's behavior picks the combination: FORCE_ON gives OR, FORCE_OFF gives
      // AND, and INVERT gives XOR. With INVERT, own on and chained on read as off.
      if (m_ChainedSwitch != null) {
          switch(m_ChainedBehavior) {
          case SwitchBehavior.FORCE_ON:
              return _currentState || m_ChainedSwitch.CurrentState;
          case SwitchBehavior.FORCE_OFF:
              return _currentState && m_ChainedSwitch.CurrentState;
          case SwitchBehavior.INVERT:
              return _currentState != m_ChainedSwitch.CurrentState;
          }
      }
      return _currentState;
    }
}

///----------------------------------------------------------- 
void OnDestroy() {
    if (m_ChainedSwitch != null) {
        m_ChainedSwitch.OnStateChange -= ChainedSwitchState;
    }
}

///----------------------------------------------------------
public bool m_ForceOff {
    get { return _forceOff; }
    set {
        // Forcing off turns the switch off and makes TriggerSwitch ignore hits. Clearing it does
        // not turn the switch back on.
        if (value) {
            SetState(false);
        }
        _forceOff = value;
    }
}

///----------------------------------------------------------
void ChainedSwitchState(CSwitcher switcher)
{
    // The combined CurrentState can change without this switch's own state changing, so listeners
    // are told and can read it again.
    if (OnStateChange != null) {
        OnStateChange(this);
    }
}

///----------------------------------------------------------
public override void SetState(bool state)
{
    if (state == _currentState) { return; } // No change
    
    // Listeners are notified here, before the effect objects below are toggled.
    base.SetState(state);
    
    if (_currentState)
    {
        if (m_TurnOnEffect != null) {
            if (_effectON == null) {
                // An effect with no parent is treated as a prefab: it is instantiated once and
                // kept as a child. An effect already placed in the scene is used as it is.
                if (m_TurnOnEffect.transform.parent == null) {
                    _effectON = Instantiate(m_TurnOnEffect, transform.position, transform.rotation) as GameObject;
                    _effectON.transform.SetParent(transform);
                }
                else {
                    _effectON = m_TurnOnEffect;
                }
            }
            _effectON.SetActive(true);
        }
        
        if (_effectOFF != null) {
            _effectOFF.SetActive(false);
        }
    }
    else {
        if (m_TurnOffEffect != null) {
            if (_effectOFF == null) {
                if (m_TurnOffEffect.transform.parent == null) {
                    _effectOFF = Instantiate(m_TurnOffEffect, transform.position, transform.rotation) as GameObject;
                    _effectOFF.transform.SetParent(transform);
                }
                else {
                    _effectOFF = m_TurnOffEffect;
                }
            }
            _effectOFF.SetActive(true);
        }

        if (_effectON != null) {
            _effectON.SetActive(false);
        }
    }
}

///----------------------------------------------------------
void OnCollisionEnter(Collision col)
{
	TakeHit(col.collider);
}

///----------------------------------------------------------
void OnTriggerEnter(Collider other)
{
    TakeHit(other);
}

///----------------------------------------------------------
void OnTriggerExit(Collider other)
{
    TakeHit(other, true);
}

///----------------------------------------------------------
void TakeHit(Collider hitBy, bool exit = false)
{
    // After a trigger, hits are ignored for 6 frames (counted down in Update) so that one contact
    // does not toggle several times. A stand-on switch counts every arrival and exit instead.
    if (_invulnerable > 0 && m_Cause != Cause.WHILE_STOOD_ON_BY_OBJECT) {
		return;
	}

    switch(m_Cause) {
    ///----------------------------------------------------------
    case Cause.WHILE_STOOD_ON_BY_OBJECT:
    {
        // Only changes between empty and occupied trigger the switch. Two bodies arriving trigger
        // once, the first one leaving does nothing, and the last one leaving triggers again.
        bool wasEmpty = (_standingOn.Count == 0);
        Rigidbody body = hitBy.rigidbody;
        
        if (exit) {
            if (_standingOn.Contains(body)) {
                _standingOn.Remove(body);
            }
        }
	    else if (!_standingOn.Contains(body)) {
            _standingOn.Add(body);
        }

        bool isEmpty = _standingOn.Count == 0;
        if (wasEmpty != isEmpty) {
            TriggerSwitch();
        }

        break;
    }

    case Cause.WHEN_HIT_BY_PROJECTILE:
    {
        // Enter and exit both reach this case, so a projectile passing through a trigger switch
        // can trigger it twice unless it exits within the 6-frame window.
        CProjectile pBullet = hitBy.GetComponentInParent<CProjectile>();
        if (pBullet != null) {
            TriggerSwitch();
			if (!m_BulletsBounce) {
				// A bullet is stopped by the switch unless bouncing is enabled.
				pBullet.m_Dead = true;
			}
        }
        break;
    }

    case Cause.WHEN_TOUCHED_BY_ZOMBIE:
    {
        CZombieController pZombie = hitBy.GetComponentInParent<CZombieController>();
        if (pZombie != null) {
            TriggerSwitch();
        }
        break;
    }
    }
}

///----------------------------------------------------------
public void HitByExplosion()
{
    // Explosions have no effect on switches with any other cause.
    if (m_Cause == Cause.WHEN_BLASTED_BYEXPLOSION) {
        TriggerSwitch();
    }
}

///----------------------------------------------------------
void TriggerSwitch()
{
    if (_forceOff) { return; }

    // The window is set even for stand-on switches, but TakeHit does not check it for those.
    _invulnerable = 6;
    switch(m_Effect) {
    case Effect.TOGGLE:   SetState(!_currentState);    break;
    case Effect.TURN_ON:  SetState(true);   break;
    case Effect.TURN_OFF: SetState(false);  break;
    }
}

///----------------------------------------------------------
void Update()
{
	// The count is in frames, not seconds, so the lockout lasts longer at low frame rates.
	if (_invulnerable > 0) {
		_invulnerable--;
	}
}

///----------------------------------------------------------
}
///----------------------------------------------------------
}
