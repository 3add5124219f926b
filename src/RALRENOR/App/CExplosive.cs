/*
 * When broken, snapshots every live zombie found within the kill radius and every non-kinematic
 * rigidbody within the larger of the two radii, each with its distance from the explosive. A
 * coroutine then grows a blast radius from zero to that maximum over m_ExpansionTime. As the front
 * reaches each entry, zombies are killed and bodies inside the force radius get an outward impulse
 * that falls from m_MaxForce to m_MinForce. Bodies inside the kill radius may break, trip a switch
 * or catch fire. Each entry is handled once and then nulled, and at the end the explosive destroys
 * its own GameObject. Its five tunable values are saved after those of CBreakable.
 */
namespace RALRENOR.App
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using System;
	using System.Globalization;
	using RALRENOR.Framework;

//============================================================================
//        CExplosive ()
//============================================================================
[SelectionBase]
public class CExplosive : CBreakable
{
	[Space(10, order=0)]
	[Header("CUSTOMIZABLE PROPERTIES:")]
	public float m_MaxForce = 50f;
	public float m_MinForce = 20f;
	public float m_ExpansionTime = 0.25f;
	
	[Range(0f, 50f)]
	public float m_ForceRadius = 12f;
	
	[Range(0f, 50f)]
	public float m_KillRadius = 4f;

    /// <summary>
    /// The larger of the kill and force radii. FindBodies and FindZombies write it, and the
    /// coroutine reads it as the final blast size.
    /// </summary>
    [Space(10)]
	private float _maxRadius;
	
	private float _elapsedTime;
	/// <summary>
	/// Distances are fixed when Break runs, so objects that move afterwards are still judged by
	/// where they were.
	/// </summary>
	private Dictionary<CZombieController, float> _zombiesDist;
	private Dictionary<Rigidbody, float> _bodiesDist;
	/// <summary>
	/// These arrays hold the same keys as the dictionaries and are nulled entry by entry as the
	/// blast handles them. The dictionaries keep every distance for lookup.
	/// </summary>
	private CZombieController[] _zombies;
	private Rigidbody[] _bodies;
	private bool _isExploding;



//============================================================================
//        IsExploding ()
//============================================================================
public bool IsExploding {
	get {
		return _isExploding;
	}
}


//============================================================================
//        GetComponentName ()                                  
//============================================================================
public override string GetComponentName()
{
	return "CExplosive";
}
public override string[] GetValues()
{
	string[] values = base.GetValues();
	
	int i = values.Length;
	// Appends five entries after whatever the base class wrote, so the base values keep their
	// positions.
	string[] knownValues = new string[i + 5];
	values.CopyTo(knownValues, 0);
		
	knownValues[i] = m_MaxForce.ToString(CultureInfo.InvariantCulture);
	knownValues[i+1] = m_MinForce.ToString(CultureInfo.InvariantCulture);
	knownValues[i+2] = m_ExpansionTime.ToString(CultureInfo.InvariantCulture);
	knownValues[i+3] = m_ForceRadius.ToString(CultureInfo.InvariantCulture);
	knownValues[i+4] = m_KillRadius.ToString(CultureInfo.InvariantCulture);

	return knownValues;
}
public override void SetValues(string[] values)
{
	base.SetValues(values);
	
	// Reads from the end of the array, so it works however many entries the base class uses, as
	// long as these five come last.
	int i = values.Length - 5;
	m_MaxForce = float.Parse(values[i], CultureInfo.InvariantCulture);
	m_MinForce = float.Parse(values[i+1], CultureInfo.InvariantCulture);
	m_ExpansionTime = float.Parse(values[i+2], CultureInfo.InvariantCulture);
	m_ForceRadius = float.Parse(values[i+3], CultureInfo.InvariantCulture);
	m_KillRadius = float.Parse(values[i+4], CultureInfo.InvariantCulture);
}


//============================================================================
//        Break ()
//============================================================================
public override void Break(bool ignored)
{
	// Set first so that CGameOverCheck sees an explosion in progress from this point on.
	_isExploding = true;
	_elapsedTime = 0f;
	
	_zombiesDist = FindZombies();
	_zombies = new CZombieController[_zombiesDist.Keys.Count];
	_zombiesDist.Keys.CopyTo(_zombies, 0);
	
	_bodiesDist = FindBodies();
	_bodies = new Rigidbody[_bodiesDist.Keys.Count];
	_bodiesDist.Keys.CopyTo(_bodies, 0);
	
	Debug.LogWarning("<<<<< Explosion will effect " + _bodies.Length + " bodies and " + _zombies.Length + " zombies >>>>>");
	
	// The coroutine runs only up to its first end-of-frame yield here, so no blast step happens
	// during this call.
	StartCoroutine(StepExplosion());

	// The base break is always called with false, whatever was passed in. The first MeshRenderer
	// found on this object or its children is then hidden while the blast plays out.
	base.Break(false);
	transform.GetComponentInChildren<MeshRenderer>().enabled = false;
}


//============================================================================
//        OnDestroy ()
//============================================================================
void OnDestroy()
{
	// The snapshot collections exist only after Break has run, which is the case a non-null
	// _zombies marks.
	if (_zombies != null) {
		_zombies = null;
		_zombiesDist.Clear();
		_zombiesDist = null;
		_bodies = null;
		_bodiesDist.Clear();
		_bodiesDist = null;
	}
}


//============================================================================
//        FindBodies ()
//============================================================================
public Dictionary<Rigidbody, float> FindBodies()
{
	// Collider overlap only selects candidates. The body's own position must also lie within the
	// radius, so a large body whose origin lies outside is left out.
	_maxRadius = Mathf.Max(m_KillRadius, m_ForceRadius);
	Dictionary<Rigidbody, float> dict = new Dictionary<Rigidbody, float>();
	
	Collider[] cols = Physics.OverlapSphere(transform.position, _maxRadius);
	for (int i = 0, imax = cols.Length;  i < imax;  i++) {
		Collider col = cols[i];
		if (col.isTrigger) {
			continue;
		}
		Rigidbody body = GetRigidBody(col);
		// A body with several colliders is added only once. Kinematic bodies are left out, since
		// impulses don't move them.
		if (body != null && !body.isKinematic && !dict.ContainsKey(body)) {
			float dist = (body.position - transform.position).magnitude;
			if (dist <= _maxRadius) {
				dict.Add(body, dist);
			}
		}
	}
	
	return dict;
}


//============================================================================
//        GetRigidBody ()
//============================================================================
private Rigidbody GetRigidBody(Collider col)
{
    Debug.Log(this.GetType() + "::GetRigidBody -> " + col.gameObject.name);

    // Searches the collider's own object, then its parent, then its grandparent, and returns the
    // first Rigidbody found, or null if none of those three levels has one.
    Rigidbody body = col.GetComponent<Rigidbody>();
    if (body == null)
    {
        if (col.gameObject.transform.parent == null)
        {
            return body;
        }
        body = col.transform.parent.GetComponent<Rigidbody>();
        if (body == null && col.transform.parent.parent != null)
        {
            body = col.transform.parent.parent.GetComponent<Rigidbody>();
        }
    }


    return body;
}


//============================================================================
//        FindZombies ()
//============================================================================
private Dictionary<CZombieController, float> FindZombies()
{
	_maxRadius = Mathf.Max(m_KillRadius, m_ForceRadius);
	Dictionary<CZombieController, float> dict = new Dictionary<CZombieController, float>();
	
	// Zombies are searched only within m_KillRadius, while _maxRadius is still updated here for
	// the coroutine.
	Collider[] cols = Physics.OverlapSphere(transform.position, m_KillRadius);
	for (int i = 0, imax = cols.Length;  i < imax;  i++) {
		Collider col = cols[i];
		
		// A zombie is found on the collider or on its direct parent. The first of its colliders
		// encountered sets its distance, and zombies already dead are left out.
		CZombieController zombie = col.GetComponent<CZombieController>();
		if (zombie == null) {
			Transform parent = col.transform.parent;
			if (parent != null) {
				zombie = parent.GetComponent<CZombieController>();
			}
		}
		
		if (zombie != null) {
			if (!dict.ContainsKey(zombie)) {
				if (!zombie.m_IsDead) {
					float distance = (col.transform.position - transform.position).magnitude;
					dict.Add(zombie, distance);
				}
			}
		}
	}
	
	return dict;
}


//============================================================================
//        StepExplosion ()
//============================================================================
private IEnumerator StepExplosion()
{
	// Each pass waits for the end of a frame before advancing. The last pass is the one where the
	// elapsed time passes m_ExpansionTime, so expansion is clamped to 1 there and the radius
	// reaches _maxRadius. Every recorded body is therefore reached by the time the loop ends.
	while (_elapsedTime <= m_ExpansionTime) {
		yield return new WaitForEndOfFrame();
		_elapsedTime += Time.deltaTime;

		//Find how much the explosion has expanded and use it to find the radius and force
		float expansion = Mathf.Clamp01(_elapsedTime / m_ExpansionTime); // 0.0f ----- 1.0f
		float radius = _maxRadius * expansion;  // 0.0f ----- _maxRadius
		// Worked example with the defaults: m_ExpansionTime 0.25 and 0.1 s elapsed give expansion
		// 0.4, radius 0.4 × 12 = 4.8, and force 0.6 × (50 − 20) + 20 = 38.
		float force = (1f - expansion) * (m_MaxForce - m_MinForce) + (m_MinForce);  // m_MaxForce ------ m_MinForce

		//Check each zombie to see if we should kill it
		for (int i = 0;  i < _zombies.Length; i++) {
			CZombieController zombie = _zombies[i];
			// Destroyed zombies compare equal to null and are skipped. A zombie is killed once the
			// front reaches its recorded distance, then removed from the array, so Die runs once
			// for it here.
			if (zombie != null && _zombiesDist[zombie] <= radius) {
				Debug.LogWarning("ZOMBIE GO BOOM!");
				zombie.Die(true, CZombieController.DeathBy.PROJECTILE);
				_zombies[i] = null;
			}
		}

        //Only tumble bodies when the expansion reaches their current distance
        if (radius <= _maxRadius) {
			
			//Check each rigidbody to see if the explosion's current radius has reached it
			for (int i = 0;  i < _bodies.Length;  i++) {
				Rigidbody body = _bodies[i];
				if (body == null) {
					continue;
				}
				
				//Ignore us
				if (body.gameObject == this.gameObject) {
					_bodies[i] = null;		// don't try to inlude us again
					continue;
				}
				
				// Bodies the front has not reached yet are left for a later pass.
				if (_bodiesDist[body] <= radius) {
					// The force and kill radii are checked separately. A body can be pushed
					// without being broken, or broken without being pushed when the kill radius is
					// the larger.
					if (_bodiesDist[body] <= m_ForceRadius) {
						ApplyForce(body, force);
					}

					//Check if we should break the object that we just tumbled
					if (_bodiesDist[body] <= m_KillRadius) {
						// Each lookup climbs from the body up through its parents, so the
						// component can sit on an ancestor.
						CBreakable breakable = body.GetComponentInParent<CBreakable>();
						if (breakable != null && breakable.m_BreakByExplosion) {
                            breakable.Break(true);
						}
						
						CSwitch trigger = body.GetComponentInParent<CSwitch>();
						if (trigger != null) {
							trigger.HitByExplosion();
						}
						
						CFlammable flammable = body.GetComponentInParent<CFlammable>();
						if (flammable != null && flammable.m_LightByExplosion) {
							flammable.BlastedByExplosion();
						}
					}
					
					//Even if we don't tumble a body, remove it from the list because the blast is already past it.
					_bodies[i] = null;
				}
			}
		}
	}

	//The explosion has completed, so any zombies that still havn't died even though they are
	//within the explosion radius are instantly murdered
	for (int i = 0;  i < _zombies.Length; i++) {
		if (_zombies[i] != null) {
			Debug.LogWarning("ZOMBIE GO BYE-BYE!");
			_zombies[i].Die(false, CZombieController.DeathBy.PROJECTILE);
		}
	}
	
	
	//Get rid of the explosion object
	_isExploding = false;
	// The flag is cleared before Destroy, which Unity carries out at the end of the frame. Any
	// check made during the rest of this frame already sees the blast as over.
	Destroy(gameObject);
}


//============================================================================
//        ApplyForce ()
//============================================================================
private void ApplyForce(Rigidbody rb, float force)
{
	Vector3 vec = rb.position - transform.position;
	// Zeroing z keeps the push in the XY plane. A body offset by (3, 4, 5) with force 38 gets an
	// impulse of (22.8, 30.4, 0), while a body offset only along z normalizes to zero and gets no
	// push.
	vec.z = 0f;
	vec = vec.normalized * force;
	rb.AddForce(vec, ForceMode.Impulse);
}

} // class CExplosive
} // namespace
