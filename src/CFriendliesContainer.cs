using UnityEngine;

/// <summary>
/// Empty container behaviour with no logic of its own.
/// </summary>
public class CFriendliesContainer : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		
		
	}
	
	// Update is called once per frame
	void Update () {
	
		
		
	}
}
