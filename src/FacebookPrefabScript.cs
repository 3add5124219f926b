/*
 * Wraps a RALRENORFacebookService in a MonoBehaviour and picks TTGSDKFacebookService or the fake
 * service from m_useFakeService the first time FacebookService is read. OnEnable subscribes five
 * logging handlers and OnDisable removes them, so toggling the component toggles the logging.
 * Start calls InitService. Login and Feed check IsInitialized and login state before forwarding,
 * while the other members pass straight through to the service.
 */
using System.Collections.Generic;
using Facebook;
using UnityEngine;
using RALRENOR.Framework;
using System;

public class FacebookPrefabScript : MonoBehaviour {
	public bool m_useFakeService;

	private RALRENORFacebookService m_facebookService;

	public string[] m_loginPermissions = new string[] { "public_profile", "user_friends" };

	/// <summary>
	/// Created lazily and then kept for the component's lifetime. When the component starts
	/// enabled, the first read happens in OnEnable, before Start, and later changes to
	/// m_useFakeService have no effect.
	/// </summary>
	public RALRENORFacebookService FacebookService {
		get {
			if ( m_facebookService == null ) {
				if ( !m_useFakeService ) {
					m_facebookService = new TTGSDKFacebookService();
				} else {
					m_facebookService = new RALRENORFakeFacebookService();
				}
			}

			return m_facebookService;
		}
	}
	
	void Start() {
		FacebookService.InitService();
	}
	
	void Update() {
		
	}

	void OnEnable ()
	{
		FacebookService.FacebookInitDoneEvent += HandleFacebookInitDoneEvent;
		FacebookService.FacebookHideUnityEvent += HandleFacebookHideUnityEvent;
		FacebookService.LoginStartedEvent += HandleLoginStartedEvent;
		FacebookService.LoginSuccessEvent += HandleLoginSuccessEvent;
		FacebookService.LoginFailedEvent += HandleLoginFailedEvent;
	}
	
	void OnDisable ()
	{
		FacebookService.FacebookInitDoneEvent -= HandleFacebookInitDoneEvent;
		FacebookService.FacebookHideUnityEvent -= HandleFacebookHideUnityEvent;
		FacebookService.LoginStartedEvent -= HandleLoginStartedEvent;
		FacebookService.LoginSuccessEvent -= HandleLoginSuccessEvent;
		FacebookService.LoginFailedEvent -= HandleLoginFailedEvent;
	}

    public bool IsLoggedIn {
        get {
            return FacebookService.IsLoggedIn;
        }
    }

    public string UserID {
        get {
            return FacebookService.UserID;
        }
    }

	public void Login() {
        // Login needs an initialized, logged-out service; otherwise it only logs which condition
        // failed.
        if ( FacebookService.IsInitialized ) {
            if ( !IsLoggedIn ) {
				FacebookService.Login(m_loginPermissions);
			} else {
				Debug.Log("FB Already logged in!?!?");
			}
		} else {
			Debug.Log("FB is Not Initialized!");
		}
	}

    public void Feed(string toId = "",
                        string link = "",
                        string linkName = "",
                        string linkCaption = "",
                        string linkDescription = "",
                        string picture = "",
                        string mediaSource = "",
                        string actionName = "",
                        string actionLink = "",
                        string reference = "",
                        Dictionary<string, string[]> data = null,
                        FacebookDelegate callback = null) {
        
        // When not initialized or not logged in, nothing is posted and this method does not invoke
        // the callback.
        if ( FacebookService.IsInitialized && IsLoggedIn ) {
            FacebookService.Feed( toId,
                link,
                linkName,
                linkCaption,
                linkDescription,
                picture,
                mediaSource,
                actionName,
                actionLink,
                reference,
                data,
                callback );
        }
    }
	
	public string UserName {
        get {
			return FacebookService.UserName;
		}
	}
	
	public string AccessToken {
        get {
			return FacebookService.AccessToken;
		}
	}

	/// <summary>
	/// Unlike Login and Feed, no initialization check is made here.
	/// </summary>
	public void CheckPermission( string[] permissions, Action<bool> callback ) {
        FacebookService.CheckPermission(permissions, callback);
	}
	
	void HandleLoginFailedEvent (string error)
	{
		Debug.Log("Facebook login failed with error - " + error);
	}

	void HandleFacebookHideUnityEvent (bool isGameShown)
	{
		Debug.LogWarning("FacebookHideUnityEvent fired with - " + isGameShown);
		
		// A timeScale of 0 freezes time-based updates while the game is hidden, and 1 restores
		// them.
		if (!isGameShown) {
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}
	
	void HandleLoginSuccessEvent () {
		if ( FacebookService.IsLoggedIn ) {
			Debug.Log("Facebook login with UserID - " + FacebookService.UserID);
		}
	}
	
	void HandleLoginStartedEvent () {
		Debug.Log("Facebook login started");
	}
	
	void HandleFacebookInitDoneEvent () {
		Debug.Log("Facebook init done");
		// Calling the success handler here logs the UserID of a session that was already logged in
		// when init completed.
		HandleLoginSuccessEvent();
	}
}
