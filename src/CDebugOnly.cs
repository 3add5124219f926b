using UnityEngine;

public class CDebugOnly : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Runs on the first frame the object is active, so it always hides itself.
		gameObject.SetActive(false);
	}
}
