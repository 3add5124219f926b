using UnityEngine;

public class CIOSOnly : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Deactivates its object on every platform as soon as Start runs.
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
