/*
 * Implements IGameCenterService on Android by forwarding calls to the Prime31 PlayGameServices
 * plugin and listening to GPGManager's static events. Awake runs InitService, which decides
 * whether to authenticate from the PlayerPrefs key PGS_UserLoggedOut: absent means first launch, 0
 * means sign in again, and a positive value means the player signed out. OnEnable and OnDisable
 * attach and detach the same set of handlers. Apart from OnUserSignedOutEvent, the handlers only
 * log. OnUserSignedOutEvent writes that key, and OnApplicationPause and InitService read it, so
 * the signed-out choice carries across sessions.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

using Prime31;

public class AndroidGameCenterService: MonoBehaviour, IGameCenterService
{
	private bool lostFocus = false ;
	static string HAS_LOGGEDIN_PLAYER_PREF = "hasGPGAccount";
	
	private List<GPGLeaderboardMetadata> m_leaderboardList = new List<GPGLeaderboardMetadata>();
	
	void Start ()
	{
        Debug.Log("\n\n\n\n\n\n" + "AndroidGameServices::Start");
	}
	
	
	#region Monobehavior Lifecycle

	/// <summary>
	/// Each += here has a matching -= in OnDisable; because GPGManager's events are static, a
	/// handler left attached would keep this component referenced and still be called after it is
	/// disabled.
	/// </summary>
	void OnEnable()
	{
		Debug.Log(GetType() + "OnEnable()");
		
		GPGManager.authenticationSucceededEvent+= OnAuthenticationSucceededEvent;
		GPGManager.authenticationFailedEvent += OnAuthenticationFailedEvent;
		
		GPGManager.userSignedOutEvent += OnUserSignedOutEvent;
		
		GPGManager.reloadDataForKeyFailedEvent += OnReloadDataForKeyFailedEvent;
		GPGManager.reloadDataForKeySucceededEvent += OnReloadDataForKeySucceededEvent;
		
		GPGManager.licenseCheckFailedEvent += OnLicenseCheckFailedEvent;
		
		GPGManager.profileImageLoadedAtPathEvent += OnProfileImageLoadedAtPathEvent;
		
		GPGManager.finishedSharingEvent += OnFinishedSharingEvent;
		
		GPGManager.loadPlayerCompletedEvent += OnLoadPlayerCompletedEvent;
		
		GPGManager.submitScoreFailedEvent += OnSubmitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent += OnSubmitScoreSucceededEvent;
		
		GPGManager.loadScoresFailedEvent += OnLoadScoresFailedEvent;
		GPGManager.loadScoresSucceededEvent += OnLoadScoresSucceededEvent;
		
		GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += OnLoadCurrentPlayerLeaderboardScoreSucceededEvent;
		GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent += OnLoadCurrentPlayerLeaderboardScoreFailedEvent;
	}

	/// <summary>
	/// Must detach exactly the handlers OnEnable attached; an event added there but not removed
	/// here stays subscribed after this component is disabled or destroyed.
	/// </summary>
	void OnDisable()
	{
		Debug.Log(GetType() + "OnDisable()");
		
		GPGManager.authenticationSucceededEvent -= OnAuthenticationSucceededEvent;
		GPGManager.authenticationFailedEvent -= OnAuthenticationFailedEvent;
		
		GPGManager.userSignedOutEvent -= OnUserSignedOutEvent;
		
		GPGManager.reloadDataForKeyFailedEvent -= OnReloadDataForKeyFailedEvent;
		GPGManager.reloadDataForKeySucceededEvent -= OnReloadDataForKeySucceededEvent;
		
		GPGManager.licenseCheckFailedEvent -= OnLicenseCheckFailedEvent;
		
		GPGManager.profileImageLoadedAtPathEvent -= OnProfileImageLoadedAtPathEvent;
		
		GPGManager.finishedSharingEvent -= OnFinishedSharingEvent;
		
		GPGManager.loadPlayerCompletedEvent -= OnLoadPlayerCompletedEvent;
		
		GPGManager.submitScoreFailedEvent -= OnSubmitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent -= OnSubmitScoreSucceededEvent;
		
		GPGManager.loadScoresFailedEvent -= OnLoadScoresFailedEvent;
		GPGManager.loadScoresSucceededEvent -= OnLoadScoresSucceededEvent;
		
		GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent -= OnLoadCurrentPlayerLeaderboardScoreSucceededEvent;
		GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent -= OnLoadCurrentPlayerLeaderboardScoreFailedEvent;
	}
	
	/// <summary>
	/// Awake runs before OnEnable, so InitService may call authenticate before the authentication
	/// handlers are attached.
	/// </summary>
	void Awake()
	{
        Debug.Log("\n\n\n\n\n\n" + "AndroidGameServices::Awake");
		InitService();
	}
	
	/// <summary>
	/// Unity calls this with true on pause and false on resume; while the stored value is positive,
	/// signOut is called on both.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		lostFocus = pauseStatus;
		// -1 stands for the key being absent; in that case the value stays -1 and no sign-out
		// happens.
		int userLoggedOutPref = -1;

		if(PlayerPrefs.HasKey("PGS_UserLoggedOut"))
		{
			userLoggedOutPref = PlayerPrefs.GetInt("PGS_UserLoggedOut");

			if(userLoggedOutPref > 0)
			{
				Debug.Log("OnApplicationPause::SignOut");
				PlayGameServices.signOut();
			}
		}
		
		if(!lostFocus)
		{
			Debug.Log("App Resumes");
		}
	}
	#endregion
	
	
	#region GPGManager Service Delegates
	
	//Signals
	public void OnAuthenticationSucceededEvent(string arg1)
	{
		Debug.Log("\n\n\n\n\n\n" + "AndroidGameServices::OnAuthenticationSucceededEvent");
	}
	
	public void OnAuthenticationFailedEvent(string arg1)
	{
		Debug.Log("\n\n\n\n\n\n" + "AndroidGameServices::OnAuthenticationFailedEvent");
	}
	
	public void OnUserSignedOutEvent()
	{	
		// GetCurrentMethod uses reflection to put this method's name into the log line.
		Debug.Log(GetType() + "::" + MethodBase.GetCurrentMethod().Name);
		PlayGameServices.signOut();
		
		// A value of 1 makes later InitService calls skip authenticate and makes
		// OnApplicationPause sign out again; Save writes it to disk at once so it survives the app
		// being killed. Nothing in this class sets it back to 0 while the key exists.
		PlayerPrefs.SetInt("PGS_UserLoggedOut", 1);
		PlayerPrefs.Save();
		Debug.Log("PGS_UserLoggedOut=" + PlayerPrefs.GetInt("PGS_UserLoggedOut"));
	}
	
	public void OnReloadDataForKeyFailedEvent(string arg1)
	{
		Debug.Log(GetType() + "::" + MethodBase.GetCurrentMethod().Name + " [" + arg1 + "]");
	}
	
	public void OnReloadDataForKeySucceededEvent(string arg1)
	{
		Debug.Log(GetType() + "::" + MethodBase.GetCurrentMethod().Name + " [" + arg1 + "]");
	}
	
	public void OnLicenseCheckFailedEvent()
	{
		Debug.Log(GetType() + "::" + MethodBase.GetCurrentMethod().Name);
	}
	
	public void OnProfileImageLoadedAtPathEvent(string arg1)
	{
		Debug.Log(GetType() + "::" + MethodBase.GetCurrentMethod().Name + " [" + arg1 + "]");
	}
	
	public void OnFinishedSharingEvent(string arg1)
	{
		Debug.Log(GetType() + "::" + MethodBase.GetCurrentMethod().Name + " [" + arg1 + "]");
	}
	
	public void OnLoadPlayerCompletedEvent(GPGPlayerInfo arg1, string arg2)
	{
		Debug.Log(GetType() + "::" + MethodBase.GetCurrentMethod().Name + " [" + arg1 + "]");
	}
	
	public void OnSubmitScoreFailedEvent(string arg1, string arg2)
	{
		Debug.Log(GetType() + "::" + MethodBase.GetCurrentMethod().Name + " [" + arg1 + "]");
	}
	
	public void OnSubmitScoreSucceededEvent(string arg1, Dictionary<string, object> arg2)
	{
		Debug.Log(GetType() + "::" + MethodBase.GetCurrentMethod().Name + " [" + arg1 + "]");
	}
	
	public void OnLoadScoresFailedEvent(string arg1, string arg2)
	{
		Debug.Log(GetType() + "::" + MethodBase.GetCurrentMethod().Name + " [" + arg1 + "]");
	}
	
	public void OnLoadScoresSucceededEvent(List<GPGScore> arg1)
	{
		Debug.Log(GetType() + "::" + MethodBase.GetCurrentMethod().Name + " [" + arg1 + "]");
	}
	
	public void OnLoadCurrentPlayerLeaderboardScoreSucceededEvent(GPGScore arg1)
	{
		Debug.Log(GetType() + "::" + MethodBase.GetCurrentMethod().Name + " [" + arg1 + "]");
	}
	
	public void OnLoadCurrentPlayerLeaderboardScoreFailedEvent(string arg1, string arg2)
	{
		Debug.Log(GetType() + "::" + MethodBase.GetCurrentMethod().Name + " [" + arg1 + "]");
	}
	
	#endregion

	// Update is called once per frame
	void Update ()
	{
	}
	

	public void InitService()
	{
		Debug.Log ("\n\n\n\n\n\n" + "AndroidGameServices::InitService");
		
		PlayGameServices.enableDebugLog(true);
		
		// Trace: no key gives -1, so the first branch authenticates and stores 0; key 0 and not
		// signed in authenticates; key 1 and not signed in only logs; already signed in makes no
		// call, whatever the key.
		int userLoggedOutPref = -1;
		if(PlayerPrefs.HasKey("PGS_UserLoggedOut"))
		{
			userLoggedOutPref = PlayerPrefs.GetInt("PGS_UserLoggedOut");
		}

		if(userLoggedOutPref ==  -1)
		{
			Debug.Log("::PlayerGameServices.authenticate() - PGS_UserLoggedOut KEY DOES NOT Exist ");

			PlayGameServices.setWelcomeBackToastSettings(GPGToastPlacement.Bottom_Center, 0);
			Debug.Log("Let's Attempt to Authenticate)");
			PlayGameServices.authenticate();

			// Storing 0 creates the key, so later launches take the else branch and authenticate
			// only while the value stays 0.
			PlayerPrefs.SetInt("PGS_UserLoggedOut", 0);
			PlayerPrefs.Save();
		}
		else
		{
			// An already signed-in session needs no authenticate call, whatever the stored value.
			if(IsLoggedIn(false) == false)
			{
				Debug.Log(GetType() + "::PGS_UserLoggedOut = " + userLoggedOutPref);

				if (userLoggedOutPref == 0)
				{
					Debug.Log("Let's Attempt to Authenticate)");
					PlayGameServices.setWelcomeBackToastSettings(GPGToastPlacement.Bottom_Center, 0);
					PlayGameServices.authenticate();
				}
				else
				{
					Debug.Log("Play Game Services - Player Logged Out Previously!");
				}
			}
			else
			{
				Debug.Log(GetType() + "::isSignedIn = true");
			}
		}
	}
	
	/// <summary>
	/// The result comes straight from PlayGameServices.isSignedIn().
	/// </summary>
	public bool IsLoggedIn(bool forceLogIn)
	{
		Debug.Log(GetType() + "IsLoggedIn()");

		bool pgsLogin = PlayGameServices.isSignedIn();
		
		return pgsLogin;
	}
	

	/// <summary>
	/// Copies each leaderboardId from m_leaderboardList in order; an empty list yields a
	/// zero-length array, not null.
	/// </summary>
	public string[] GetAllLeaderboards()
	{
		Debug.Log(GetType() + "GetAllLeaderboards()");
		List<string> boardList = new List<string>();

		if(m_leaderboardList.Count > 0)
		{
			foreach(GPGLeaderboardMetadata data in m_leaderboardList)
			{
				boardList.Add(data.leaderboardId);
			}
		}
		
		return boardList.ToArray();
	}
	
	/// <summary>
	/// Returns true for any id, including null or empty, without consulting m_leaderboardList.
	/// </summary>
	public bool HasLeaderboard(string leaderboardID)
	{
		Debug.Log(GetType() + "::HasLeaderboard()");

		return true;
	}
	
	public void ShowLeaderboard(string leaderboardID)
	{
		Debug.Log(GetType() + "::ShowLeaderboard()");

		PlayGameServices.showLeaderboard(leaderboardID);
	}
	
	public void ReportScores(string leaderboardID, long score)
	{
		Debug.Log(GetType() + "::ReportScores()");

		PlayGameServices.submitScore(leaderboardID, score, string.Empty);
	}
	
	public void Achievement(string achievementID, float completion)
	{
		Debug.Log(GetType() + "Achievement()");

		// The achievement is revealed, and unlocked once completion reaches 100.
		PlayGameServices.revealAchievement(achievementID);
		// completion is on a 0 to 100 scale: 50 only reveals, while 100 or more reveals and then
		// unlocks; revealAchievement runs on every call.
		if(completion >= 100f)
		{
			PlayGameServices.unlockAchievement(achievementID, true);
		}
	}
}
