/*
 * Exposes one shared RALRENORFacebookService to scene objects as a MonoBehaviour. The service
 * lives in a static field, so every instance forwards to the same object; the first instance to
 * Awake creates it from its own m_useFakeService and calls InitService. The five events use custom
 * add/remove accessors that attach handlers straight to the service's events rather than storing
 * them here. The other members pass calls through, and only Login adds a check.
 */
using System.Collections.Generic;
using Facebook;
using RALRENOR.Framework;
using System;
using UnityEngine;

public class MBFacebookService : MonoBehaviour {
    public bool m_useFakeService;
	
	/// <summary>
	/// Static, so it outlives this component and is shared by every instance; nothing here ever
	/// sets it back to null.
	/// </summary>
	private static RALRENORFacebookService m_ralrenorFacebookService;

    /// <summary>
    /// Subscribing dereferences the static service, so it must happen after some instance's Awake
    /// has created it, or a NullReferenceException is thrown.
    /// </summary>
    public event Action FacebookInitDoneEvent {
        add {
            m_ralrenorFacebookService.FacebookInitDoneEvent += value;
        } remove {
            m_ralrenorFacebookService.FacebookInitDoneEvent -= value;
        }
    }

    public event Action<bool> FacebookHideUnityEvent {
        add {
            m_ralrenorFacebookService.FacebookHideUnityEvent += value;
        } remove {
            m_ralrenorFacebookService.FacebookHideUnityEvent -= value;
        }
    }

    public event Action LoginStartedEvent {
        add {
            m_ralrenorFacebookService.LoginStartedEvent += value;
        } remove {
            m_ralrenorFacebookService.LoginStartedEvent -= value;
        }
    }

    public event Action LoginSuccessEvent {
        add {
            m_ralrenorFacebookService.LoginSuccessEvent += value;
        } remove {
            m_ralrenorFacebookService.LoginSuccessEvent -= value;
        }
    }

    public event Action<string> LoginFailedEvent {
        add {
            m_ralrenorFacebookService.LoginFailedEvent += value;
        } remove {
            m_ralrenorFacebookService.LoginFailedEvent -= value;
        }
    }

    private void Awake() {
		// The null check means creation and InitService happen only while the field is unset: a
		// second instance, even with a different m_useFakeService, reuses the existing service.
		if ( m_ralrenorFacebookService == null ) {
			if ( !m_useFakeService ) {
                m_ralrenorFacebookService = new TTGSDKFacebookService();
			} else {
                m_ralrenorFacebookService = new RALRENORFakeFacebookService();
			}
            m_ralrenorFacebookService.InitService();
		}
	}

    public bool IsLoggedIn {
        get {
			return m_ralrenorFacebookService.IsLoggedIn;
        }
    }
	
	public string UserID {
		get {
			return m_ralrenorFacebookService.UserID;
		}
	}
	
	public void Login( string[] permissions ) {
		// Does nothing, and logs nothing, when not initialized or already logged in.
		if ( m_ralrenorFacebookService.IsInitialized && !IsLoggedIn ) {
			m_ralrenorFacebookService.Login( permissions );
		}
	}

	public string UserName {
		get {
			return m_ralrenorFacebookService.UserName;
		}
	}
	
	public string AccessToken {
		get {
			return m_ralrenorFacebookService.AccessToken;
		}
	}

    public void CheckPermission(string[] permissions, Action<bool> callback) {
        m_ralrenorFacebookService.CheckPermission(permissions, callback);
    }

    public void CallAPI(string path, HttpMethod method, FacebookDelegate callback, Dictionary<string,string> data ) {
        m_ralrenorFacebookService.CallAPI(path, method, callback, data);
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

        // Unlike FacebookPrefabScript.Feed, no login or init check is made before posting.
        m_ralrenorFacebookService.Feed(toId,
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
            callback);
    }

    /// <summary>
    /// Optional arguments are handed through unchanged, so AppRequest("Hi there") passes null
    /// recipients, filters and callback and empty data and title to the service.
    /// </summary>
    public void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null) {
        m_ralrenorFacebookService.AppRequest(message, to, filters, excludeIds, maxRecipients, data, title, callback);
    }
}
