/*
 * Rotates a child transform about one axis while a controlling switch allows it, and eases it to
 * the nearest stop angle otherwise. ShouldTurn combines the switch state, the invert flag and
 * m_ForceOff. When the switch is a CSequencer that is paused or forced off, or the game is paused,
 * Update leaves the subject where it is. The speed, stop size, switch path and invert flag are
 * saved as four strings.
 */
using UnityEngine;
using RALRENOR.Framework;
using System.Globalization;

namespace RALRENOR.App
{
///----------------------------------------------------------
[SelectionBase]
public class CTurning : CSavedBehaviour
{
    public enum Axis
    {
        X,
        Y,
        Z
    }

    [Range(-100, 100)]
    [SerializeField] [Header("CUSTOMIZABLE PROPERTIES:")]
                     public float        m_TurnSpeed;
    [SerializeField] [Range(1, 180)]
                     public int          m_StopIntervals;
    [SerializeField] [Tooltip("A CSwitch or CSequencer in the scene to control turning.")]
                     public CSwitcher    m_Switch;
    [SerializeField] [Tooltip("Normally the subject turns when the switch is on.  This option reverses that behavior.")]
                     public bool         m_InvertSwitch;
    [Header("PREFAB PROPERTIES:")]
    [Tooltip("The object that will be moved.  Should be a child of this GameObject.")]
    [Space(20)]
    public Transform m_Subject;
    [HideInInspector]
    public bool      m_ForceOff;
    [SerializeField]
                     public Axis m_TurnAxis = Axis.Z;
    
///----------------------------------------------------------
public override string GetComponentName() { return "CTurning"; }

public override string[] GetValues() {
    return new string[] {
        m_TurnSpeed.ToString(CultureInfo.InvariantCulture),
        m_StopIntervals.ToString(),
        TransformToPath(m_Switch),
        BoolToString(m_InvertSwitch),
    };
}

///----------------------------------------------------------
public override void SetValues(string[] values)
{
    m_TurnSpeed     = float.Parse (values[0], CultureInfo.InvariantCulture);
    m_StopIntervals = int.  Parse (values[1]);
    
    // The switch is resolved from its saved path through SetSwitch.
    PathToTransform(values[2], SetSwitch);

    m_InvertSwitch  = StringToBool(values[3]);
}

///----------------------------------------------------------
public void SetSwitch (Transform xform)
{
	if (xform != null) {
		m_Switch = xform.GetComponent<CSwitcher>();
	}
	else {
		// When the path resolves to nothing, a CSwitcher on this GameObject is used if there is
		// one.
		m_Switch = GetComponent<CSwitcher>();
	}
}

///----------------------------------------------------------
bool ShouldTurn()
{
    if (m_Switch == null) { return !m_ForceOff; }
    // XOR with the invert flag: a switch that is on with inversion set gives no turning. With no
    // switch, the subject turns unless forced off.
    return (m_Switch.CurrentState ^ m_InvertSwitch) && !m_ForceOff;
}

///----------------------------------------------------------
void Update ()
{
    // SEQUENCER IN CHARGE
	CSequencer seq = m_Switch as CSequencer;
    if (seq != null) {
	    // In this state the subject freezes completely and does not ease to a stop angle.
	    if (seq._paused || seq.m_ForceOff || CRequired.Lookup<CGameManager>().IsPaused) {
			return;
		}
    }

    Vector3 eulers = m_Subject.eulerAngles;

    if (ShouldTurn()) {
        // The speed is scaled by 10 per second, so m_TurnSpeed 9 gives 90 degrees per second.
        // Negative values turn the other way.
        float amount = m_TurnSpeed * Time.deltaTime * 10f;
        
        switch(m_TurnAxis) {
        case Axis.X: eulers.x += amount; break;
        case Axis.Y: eulers.y += amount; break;
        case Axis.Z: eulers.z += amount; break;
        }
        
        m_Subject.eulerAngles = eulers;
    }
    else {
        switch(m_TurnAxis)
        {
        case Axis.X: eulers.x = Round (eulers.x); break;
        case Axis.Y: eulers.y = Round (eulers.y); break;
        case Axis.Z: eulers.z = Round (eulers.z); break;
        }
        
        // Moves an eighth of the way toward the rounded angle each frame, so the settling speed
        // depends on the frame rate.
        m_Subject.eulerAngles = Vector3.Slerp (m_Subject.eulerAngles, eulers, .125f);
    }
}

///----------------------------------------------------------
float Round(float val)
{
    if (m_StopIntervals <= 1f) { return val; }
    // m_StopIntervals is used as a step in degrees. With 90, 130 becomes RoundToInt(1.44) × 90 =
    // 90, and 350 becomes 4 × 90 = 360. A value of 1 or less disables snapping.
    return Mathf.RoundToInt(val / m_StopIntervals) * m_StopIntervals;
}

///----------------------------------------------------------
}
///----------------------------------------------------------
}
