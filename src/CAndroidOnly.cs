using UnityEngine;

/// <summary>
/// Carries no behaviour; it only marks its object.
/// </summary>
public class CAndroidOnly : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
