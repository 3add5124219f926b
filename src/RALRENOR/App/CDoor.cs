/*
 * Moves a child transform between an open and a closed local pose, covering both position and
 * Euler rotation, under the control of a CSwitcher. A switch state change calls ControlDoor, which
 * chooses to open or close through an XOR with m_SwitchClosesDoor. OpenDoor or CloseDoor then
 * records the start pose, the target settings and a countdown, and Update advances the move each
 * frame through Step and the eased Tween until the countdown runs out. The poses, easing, times,
 * switch path and reversal flag are saved and restored as a fixed array of ten strings.
 */
namespace RALRENOR.App
{
	using UnityEngine;
	using RALRENOR.Framework;
	using System.Globalization;

//============================================================================
//      CDoor () 
//============================================================================
[SelectionBase]
public class CDoor : CSavedBehaviour
{
	/// <summary>
	/// Selects the curve that Tween applies. Saved data stores it as its integer value, so
	/// reordering the members changes what saved levels load as.
	/// </summary>
	public enum Ease { Bounce, Linear, EaseInOut, QuickStart, SlowStart }
	
	[System.Serializable]
	public class DoorSettings
	{
		public Vector3 Position;
		public Vector3 Rotation;
		public CDoor.Ease MoveStyle;
		public float MoveTime;
		/// <summary>
		/// The effect is not among the saved values. It is activated at the door's own transform
		/// when a timed move starts.
		/// </summary>
		public CGameEffect Effect;
	} // class CDoor.DoorSettings
	
	[SerializeField, Space(10)]
	public DoorSettings m_Open;
	
	[SerializeField]
	public DoorSettings m_Close;
	
	[SerializeField, Space(10), Tooltip("A CSwitch or CSequencer in the scene to open & close the door")]
	public CSwitcher m_Switch;
	
	[SerializeField, Tooltip("Normally the door opens when the switch is on.  This option reverses that behavior.")]
	public bool m_SwitchClosesDoor = false;
	
	/// <summary>
	/// While true, Update stops advancing the move. The countdown keeps its value, so clearing the
	/// flag resumes the move where it stopped.
	/// </summary>
	[HideInInspector]
	public bool m_ForceOff = false;
	
	[Space(20), Header("PREFAB PROPERTIES:"), Tooltip("The object that will be moved.  Should be a child of this GameObject.")]
	public Transform m_Subject;
	
	/// <summary>
	/// Seconds left in the current move; at zero or below, no move runs.
	/// </summary>
	private float _timeRemaining;
	/// <summary>
	/// The settings being moved toward. They also decide the easing Tween uses, so this must be set
	/// before any Step.
	/// </summary>
	private DoorSettings _to;
	private Vector3 _fromPos;
	private Vector3 _fromRot;
	
	
	/// <summary>
	/// One segment width of the bounce curve, whose four pieces end at 1, 2, 2.5 and 2.75 times
	/// this value.
	/// </summary>
	private const float F1_275 = (1f / 2.75f);



//============================================================================
//	GetComponentName ()                          
//============================================================================
public override string GetComponentName()
{
	return "CDoor";
}
public override string[] GetValues()
{
	// The index order here is the save format and must match SetValues one for one. The invariant
	// culture keeps the decimal point a dot on any machine locale.
	string[] values = new string[10];
	
	values[0] = Vec3ToString(m_Open.Position, '|');
	values[1] = Vec3ToString(m_Open.Rotation, '|');
	values[2] = ((int)m_Open.MoveStyle).ToString();
	values[3] = m_Open.MoveTime.ToString(CultureInfo.InvariantCulture);
	
	values[4] = Vec3ToString(m_Close.Position, '|');
	values[5] = Vec3ToString(m_Close.Rotation, '|');
	values[6] = ((int)m_Close.MoveStyle).ToString();
	values[7] = m_Close.MoveTime.ToString(CultureInfo.InvariantCulture);
	
	values[8] = TransformToPath(m_Switch);
	values[9] = BoolToString(m_SwitchClosesDoor);
		
	return values;
}
public override void SetValues(string[] values)
{
	m_Open.Position = StringToVec3(values[0], '|');
	m_Open.Rotation = StringToVec3(values[1], '|');
	m_Open.MoveStyle = (CDoor.Ease)int.Parse(values[2]);
	m_Open.MoveTime = float.Parse(values[3], CultureInfo.InvariantCulture);
	
	m_Close.Position = StringToVec3(values[4], '|');
	m_Close.Rotation = StringToVec3(values[5], '|');
	m_Close.MoveStyle = (CDoor.Ease)int.Parse(values[6]);
	m_Close.MoveTime = float.Parse(values[7], CultureInfo.InvariantCulture);
	
	// The switch is resolved through PathToTransform with SetSwitch as the callback. SetSwitch
	// rebinds the handler and snaps the door to the pose that matches the switch.
	PathToTransform(values[8], SetSwitch);
	m_SwitchClosesDoor = StringToBool(values[9]);
}


//============================================================================
//      SetSwitch ()
//============================================================================
public void SetSwitch(Transform xform)
{
	// Any switch set before is let go first, so repeated calls leave a single handler.
	if (m_Switch != null) {
		m_Switch.OnStateChange -= ControlDoor;
	}
	
	// A null transform makes the door look for a CSwitcher on its own GameObject.
	if (xform != null) {
		m_Switch = xform.GetComponent<CSwitcher>();
	} else {
		m_Switch = GetComponent<CSwitcher>();
	}
	
	// When no switch is found, the door keeps no handler and its pose is left unchanged.
	if (m_Switch == null) {
		Debug.LogError("CDoor component in " + name + " is missing a switch!");
		return;
	}
	
	m_Switch.OnStateChange += ControlDoor;
	
	// Binding snaps the subject straight to the matching pose, with no effect and no animation.
	if (ShouldOpen()) {
		OpenDoor(true);
	} else {
		CloseDoor(true);
	}
}
private void OnDestroy()
{
	if (m_Switch != null) {
		m_Switch.OnStateChange -= ControlDoor;
	}
}
private bool ShouldOpen()
{
	// XOR of the two flags. Switch on with the flag off opens; switch on with the flag on closes;
	// switch off with the flag on opens.
	return m_Switch.CurrentState ^ m_SwitchClosesDoor;
}
private void ControlDoor(CSwitcher switcher)
{
	if (ShouldOpen()) {
		OpenDoor();
	} else {
		CloseDoor();
	}
}


//============================================================================
//      OpenDoor ()
//============================================================================
public void OpenDoor(bool immediately = false)
{
	// An immediate move sets the pose directly and returns without touching the countdown of any
	// move already running.
	if (immediately) {
		m_Subject.localPosition = m_Open.Position;
		m_Subject.localEulerAngles = m_Open.Rotation;
		return;
	}
	
	// A timed open always starts from the closed pose, not from where the subject is now, so
	// reversing partway through jumps to the closed pose first.
	_fromPos = m_Close.Position;
	_fromRot = m_Close.Rotation;
	_to = m_Open;
	
	// A MoveTime of zero or less leaves the countdown not positive, so Update never steps and the
	// subject stays where it was; only the effect plays.
	_timeRemaining = m_Open.MoveTime;
	
	if (m_Open.Effect != null) {
		m_Open.Effect.Activate(transform, Vector3.zero);
	}
}


//============================================================================
//      CloseDoor ()
//============================================================================
public void CloseDoor(bool immediately = false)
{
	if (immediately) {
		m_Subject.localPosition = m_Close.Position;
		m_Subject.localEulerAngles = m_Close.Rotation;
		return;
	}
	
	// Like OpenDoor, the timed close always starts from the stored open pose.
	_fromPos = m_Open.Position;
	_fromRot = m_Open.Rotation;
	_to = m_Close;
	
	_timeRemaining = m_Close.MoveTime;

	if (m_Close.Effect != null) {
		m_Close.Effect.Activate(transform, Vector3.zero);
	}
}


//============================================================================
//		Update ()                                        
//============================================================================
private void Update()
{
	if (_timeRemaining > 0f && !m_ForceOff) {
		Step();
	}

}


//============================================================================
//		Step ()                                        
//============================================================================
private bool Step()
{
	// Outside play mode there is no frame time, so each call uses a fixed 0.02 seconds.
	_timeRemaining -= Application.isPlaying ? Time.deltaTime : 0.02f;
	
	// The fraction of the move done. With MoveTime 2 and 0.5 seconds left, perc is 1 − 0.25 =
	// 0.75; clamping keeps the final, overshooting frame at exactly 1.
	float perc = Mathf.Clamp01(1f - (_timeRemaining / _to.MoveTime));
	m_Subject.localPosition = Tween(_fromPos, _to.Position, perc);
	// Euler angles are interpolated component by component, so going from 350 to 10 degrees sweeps
	// back through 180 rather than turning 20 degrees.
	m_Subject.localEulerAngles = Tween(_fromRot, _to.Rotation, perc);
	
	return (_timeRemaining <= 0f);
}


//============================================================================
//		Tween ()                                        
//============================================================================
private Vector3 Tween(Vector3 from, Vector3 to, float t)
{
	float s;
	Vector3 dist;
	
	dist = to - from;
	switch (_to.MoveStyle) {
	
	case Ease.Linear: return Vector3.Lerp(from, to, t);
	
	case Ease.Bounce:
		// A bounce-out curve in four parabolic pieces. The first piece reaches the target at t =
		// 1/2.75, since 7.5625 × 0.3636² = 1. Each later piece dips and returns, and the last ends
		// at 1 when t = 1, since 7.5625 × (0.125/2.75)² + 0.984375 = 1.
		if (t < F1_275) {
			return dist * (7.5625f * t * t) + from;
		} else if (t < (2f * F1_275)) {
			return dist * (7.5625f * (t -= (1.5f * F1_275)) * t + .75f) + from;
		} else if (t < (2.5 / 2.75)) {
			return dist * (7.5625f * (t -= (2.25f * F1_275)) * t + .9375f) + from;
		} else {
			return dist * (7.5625f * (t -= (2.625f * F1_275)) * t + .984375f) + from;
		}
	
	case Ease.EaseInOut: return dist * CEase.Cubic.InOut(t) + from;
	
	case Ease.QuickStart: return dist * CEase.Cubic.Out(t) + from;
	
	case Ease.SlowStart: return dist * CEase.Cubic.In(t) + from;
	}
	
	// Any enum value not handled above lands directly on the target.
	return to;
}
} // class CDoor
} // namespace
