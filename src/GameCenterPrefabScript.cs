using UnityEngine;

/// <summary>
/// Creates the leaderboard service and keeps it alive across scene loads.
/// </summary>
public class GameCenterPrefabScript : MonoBehaviour {
	
	//these are the ids we submit to gamecener
	
	public static readonly string TOTAL_SCORE_LEADERBOARD_ID = "totalScore";
	
	//iOs
	public static readonly string TOTAL_SCORE_LEADERBOARD_ID_IOS = "totalScore";

	//Android
	public static readonly string TOTAL_SCORE_LEADERBOARD_ID_ANDROID = "YOUR_ANDROID_LEADERBOARD_ID";


	public IGameCenterService m_gameCenterService;

	// Use this for initialization
	void Start () 	
	{
		// AddComponent runs the service's Awake right away, so sign-in begins here.
		m_gameCenterService = gameObject.AddComponent<AndroidGameCenterService>();
		DontDestroyOnLoad (gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
