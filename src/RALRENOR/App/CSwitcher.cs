/*
 * Base class for anything that exposes an on/off state other scripts can follow. SetState stores
 * the state and calls the OnStateChange listeners.
 */
using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App
{
///----------------------------------------------------------
// Allows scripts to by controlled by an invisible switch
public abstract class CSwitcher : CSavedBehaviour
{
    public delegate void StateChange(CSwitcher switcher);
    public StateChange OnStateChange;
    
    protected bool _currentState;
    
///----------------------------------------------------------
public virtual bool CurrentState { get { return _currentState; } }

///----------------------------------------------------------
public virtual void SetState(bool state)
{
    // Listeners hear only real changes, so setting the same value again calls nobody.
    if (_currentState == state) { return; } // No change
    
    _currentState = state;
    if (OnStateChange != null) {
        OnStateChange(this);
    }
}

///----------------------------------------------------------
}
///----------------------------------------------------------
}
