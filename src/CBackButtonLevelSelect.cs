using UnityEngine;
using SimpleJSON;
using RALRENOR.Framework;

/// <summary>
/// Empty behaviour; it does nothing on Start or Update.
/// </summary>
public class CBackButtonLevelSelect : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
    }
}
