/*
 * Runs a timed on/off sequence and exposes the result as a switch state. Each CStep holds a
 * duration and the state to output. Update counts the current step's time down and SetStep moves
 * on, wrapping to the first step after the last. An optional controlling CSwitcher can pause,
 * reset or override the sequence according to m_SwitchBehavior. GetValues and SetValues save the
 * steps, the controlling switch's path and the behavior as three strings.
 */
using UnityEngine;
using RALRENOR.Framework;
using System.Globalization;

namespace RALRENOR.App
{
///----------------------------------------------------------
[SelectionBase]
public class CSequencer : CSwitcher
{
    [SerializeField] public CStep[]   m_Sequence;
    [SerializeField] public CSwitcher m_Switch;
    [SerializeField] public SwitchBehavior m_SwitchBehavior;

    [SerializeField] public string    m_Status = "(STATUS MESSAGE)";

    int _currentStep;
    float _timeRemaining;
    
    public bool _paused;
    bool _forceOff;

///----------------------------------------------------------
[System.Serializable]
public class CStep
{
    [SerializeField] public float time;
    [SerializeField] public bool  toggle;
    [SerializeField] public string data;

    /// <summary>
    /// Writes a step as time|T-or-F|data, with the time in invariant culture, so 2.5 seconds on
    /// with data "x" becomes "2.5|T|x". The data must not contain '|' or '#', because those
    /// characters separate fields and steps.
    /// </summary>
    public string ToSerial() {
        return time.ToString(CultureInfo.InvariantCulture)+"|"+(!toggle ? "F" : "T") +"|"+data;
    }

    public static CStep FromSerial(string data) {
        CStep result = new CStep();
        string[] vals = data.Split ('|');
        // Expects at least three '|'-separated fields. Any toggle text other than "T" reads as
        // off.
        result.time = float.Parse(vals[0], CultureInfo.InvariantCulture);
        result.toggle = (vals[1] == "T");
        result.data = vals[2];
        return result;
    }
}

///----------------------------------------------------------
public enum SwitchBehavior
{
    FORCE_OFF,
    FORCE_OFF_RESET,
    FORCE_ON,
    PAUSE_SEQUENCE,
    RESET_SEQUENCE
}

///----------------------------------------------------------
public override string GetComponentName() { return "CSequencer"; }

public override string[] GetValues() {
    int cnt = (m_Sequence != null) ? m_Sequence.Length : 0;
    
    string[] stepStrs = new string[cnt];
    for (int i = 0; i < cnt; ++i) {
        stepStrs[i] = m_Sequence[i].ToSerial();
    }
    
    // The order is steps, switch path, behavior, and SetValues reads the entries back by these
    // positions.
    return new string[] {
        string.Join("#", stepStrs),
        TransformToPath(m_Switch),
        ((int)(m_SwitchBehavior)).ToString()
    };
}

///----------------------------------------------------------
public override void SetValues(string[] values)
{
    // An empty values[0] (saved with no steps) still splits into one empty string, so it counts as
    // no steps.
    string[] steps = values[0].Split ('#');
    int cnt = values[0].Length > 0 ? steps.Length : 0;

    m_Sequence = new CStep[cnt];
    for (int i = 0; i < cnt; ++i) {
        m_Sequence[i] = CStep.FromSerial(steps[i]);
    }

    PathToTransform(
        values[1],
        (xform) => {
            if (xform != null) {
                m_Switch = xform.GetComponent<CSwitcher>();
                // The handler runs at once as well as on later changes, so the sequencer starts
                // out matching the switch's current state.
                m_Switch.OnStateChange += SwitchHandler;
				SwitchHandler(m_Switch);
            }
        }
    );
    
    m_SwitchBehavior = (SwitchBehavior)int.Parse(values[2]);
}

///----------------------------------------------------------
void OnDestroy() {
    if (m_Switch != null) {
        m_Switch.OnStateChange -= SwitchHandler;
    }
}

///----------------------------------------------------------
void SwitchHandler(CSwitcher switcher)
{
    // Reads the state from m_Switch rather than from the argument.
    switch (m_SwitchBehavior)
    {
        ///----------------------------------------------------------
        case SwitchBehavior.FORCE_OFF:
        {
            // Switch on resumes from where the sequence stopped, and switch off forces the output
            // off and freezes the step timer.
            if (m_Switch.CurrentState) {
                _paused = false;
            }
            else {
                SetState(false);
                _paused = true;
                m_Status = "SWITCHED OFF @ Step ["+_currentStep+"]";
            }
            break;
        }

		///----------------------------------------------------------
        case SwitchBehavior.FORCE_OFF_RESET:
        {
            // Works like FORCE_OFF, except that turning the switch back on restarts from step 0.
            if (m_Switch.CurrentState) {
                _paused = false;
                SetStep(0);
                m_Status = "RESET TO STEP [0]";
            }
            else {
                SetState(false);
                _paused = true;
                m_Status = "SWITCHED OFF @ Step ["+_currentStep+"]";
            }
            break;
        }

        ///----------------------------------------------------------
        case SwitchBehavior.FORCE_ON:
        {
            // Switch on holds the output on and freezes the sequence, and switch off resumes it.
            if (m_Switch.CurrentState) {
                SetState(true);
                _paused = true;
                m_Status = "SWITCHED ON @ Step ["+_currentStep+"]";
            }
            else {
                _paused = false;
            }
            break;
        }

        ///----------------------------------------------------------
        case SwitchBehavior.PAUSE_SEQUENCE:
        {
            // The sequence runs only while the switch is on. The status text says PAUSED after
            // either change.
            _paused = !m_Switch.CurrentState;
            m_Status = "PAUSED @ Step ["+_currentStep+"]";
            break;
        }

        ///----------------------------------------------------------
        case SwitchBehavior.RESET_SEQUENCE:
        {
            // Any change of the switch, on or off, restarts the sequence.
            SetStep(0);
            m_Status = "RESET TO STEP [0]";
            break;
        }
    }
}

///----------------------------------------------------------
void SetStep(int step)
{
    if (m_Sequence.Length > 0) {
        // The modulo wraps past the end. With three steps, step 3 becomes step 0.
        step = step % m_Sequence.Length;
        _currentStep = step;
        _timeRemaining = m_Sequence[step].time;
        SetState(m_Sequence[step].toggle);
    }
    else {
        // With no steps the output simply stays on.
        _currentStep = 0;
        SetState(true);
    }

    // Reads the state after SetState, so the text shows the actual output.
    m_Status = "Step ["+_currentStep+"]: "+((!_currentState) ? "OFF" : "ON");
}

///----------------------------------------------------------
public bool m_ForceOff {
    get { return _forceOff; }
    // Forcing off turns the output off at once. Clearing it only lets Update run again, and the
    // output changes at the next step.
    set {
        if (value) {
            SetState(false);
        }
        _forceOff = value;
    }
}

///----------------------------------------------------------
void Update ()
{
    if (_paused || _forceOff || CRequired.Lookup<CGameManager>().IsPaused) {
        return;
    }

    _timeRemaining -= Time.deltaTime;
    // Leftover negative time is discarded because SetStep reloads the full duration. The counter
    // starts at zero, so the first running frame moves from step 0 to step 1 (or wraps back to 0
    // when there is only one step).
    if (_timeRemaining <= 0f) {
        SetStep (_currentStep + 1);
    }
}

///----------------------------------------------------------
}
///----------------------------------------------------------
}
