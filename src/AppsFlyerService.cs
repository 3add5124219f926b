using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Analytics entry point. Both TrackEvent overloads return without sending anything.
/// </summary>
public class AppsFlyerService : SingletonBase<AppsFlyerService>
{
	// Use this for initialization
	void Start()
	{
		Debug.Log(GetType() + "::Start() :: STUBBED");
		// Keeps the single instance alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public void TrackEvent(string eventName, string eventData)
	{
	}
		
	public void TrackEvent(string eventName, Dictionary<string, string> eventData)
	{
	}
}
