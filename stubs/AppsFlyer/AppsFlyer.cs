// Stand-in for the AppsFlyer Unity plugin: stores the developer key and logs it, sending nothing; only the member the game calls.
//
// Read-back for tests: AppsFlyer.devKey holds the last key given.

using UnityEngine;

public static class AppsFlyer
{
	/// <summary>
	/// Read-back for tests: the key passed to the last setAppsFlyerKey call, null before any.
	/// </summary>
	public static string devKey;

	public static void setAppsFlyerKey(string key)
	{
		devKey = key;
		Debug.Log("[AppsFlyer stand-in] setAppsFlyerKey(" + key + ")");
	}
}
