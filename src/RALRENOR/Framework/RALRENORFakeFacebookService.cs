/*
 * Imitates a Facebook service with no network traffic: every call succeeds at once and answers
 * synchronously. InitService must run first, because Login only marks the user logged in and
 * raises LoginSuccessEvent after the init flag is set; otherwise it logs an error and raises
 * nothing. CallAPI, Feed and AppRequest each pass their callback an FBResult built from two empty
 * strings. The user properties return fixed strings. Every call reports through FBDebug.
 */
using System;
using System.Collections.Generic;

using Facebook;
using UnityEngine;

namespace RALRENOR.Framework
{
	public class RALRENORFakeFacebookService : RALRENORFacebookService
	{
		/// <summary>
		/// Set only by InitService, and Login checks it before succeeding.
		/// </summary>
		private bool
			m_isInited;
		private bool
			m_isLoggedIn;
		/// <summary>
		/// Starts true, so routine messages are logged until ShowDebugOutput is set to false.
		/// </summary>
		private bool
			m_showDebugMessages = true;

		public event Action
			FacebookInitDoneEvent;
		public event Action<bool>
			FacebookHideUnityEvent;
		public event Action
			LoginStartedEvent;
		public event Action 
			LoginSuccessEvent;
		public event Action<string> 
			LoginFailedEvent;

		public void
			InitService()
		{
			FBDebug("InitService() - called.");
			m_isInited = true;
		}
		
		public bool IsInitialized
		{
			get
			{
				return m_isInited;
			}
		}

		public bool IsLoggedIn
		{
			get
			{
				return m_isLoggedIn;
			}
		}

		public void 
			Login(string[] permissions)
		{
			if(IsInitialized) {
				m_isLoggedIn = true;
				FBDebug("Login() - LoginSuccessEvent - called.");
				// The null check skips raising when no handler is subscribed; handlers run
				// synchronously inside Login.
				if (LoginSuccessEvent != null) LoginSuccessEvent();
			} else {
				FBDebug("Login() - called without calling InitService().", true);
			}
		}

		public void CheckPermission(string[] permissions, Action<bool> callback)
		{
			FBDebug("CheckPermission() - callback called with TRUE.");
			// The permissions argument is never read, so any list, including null or empty, is
			// reported as granted.
			callback(true);
		}

		public void 
			LogOut()
		{

		}

		public bool 
			ShowDebugOutput
		{
			get
			{
				return m_showDebugMessages;
			}
			set
			{
				m_showDebugMessages = value;
			}
		}

		public string
			UserID
		{
			get
			{
				return "FakeID";
			}
		}
		
		public string
			UserName
		{
			get
			{
				return "FakeName";
			}
		}

		public string AccessToken
		{
			get
			{
				return "FakeAccessToken";
			}
		}

		public void CallAPI(string path, HttpMethod method, 
			FacebookDelegate callback, Dictionary<string, string> data)
		{
			FBDebug("CallAPI()");
			if(callback != null)
			{
				// Both FBResult arguments are empty strings, so the callback gets the same result
				// whatever path, method or data was passed.
				FBResult result = new FBResult(
					string.Empty,
					string.Empty);
				callback(result);				
			}
		}

		public void 
			Feed(
				string toId = "",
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
				FacebookDelegate callback = null
				)
		{
			FBDebug("Feed()");
			if(callback != null)
			{
				FBResult result = new FBResult(
					string.Empty,
					string.Empty);
				callback(result);				
			}
		}

		public void 
			AppRequest(
				string message,
				string[] to = null,
				List<object> filters = null,
				string[] excludeIds = null,
				int? maxRecipients = null,
				string data = "",
				string title = "",
				FacebookDelegate callback = null
				)
		{
			FBDebug("AppRequest()");
			if(callback != null)
			{
				FBResult result = new FBResult(
					string.Empty,
					string.Empty);
				callback(result);				
			}
		}
		
		private void 
			FBDebug(string message, bool isError = false)
		{
			// Errors bypass ShowDebugOutput and always reach Debug.LogError, while other messages
			// appear as warnings only when it is true; each is prefixed with the runtime type name
			// and "::".
			if (isError)
				Debug.LogError(GetType() + "::" + message);
			else
			{
				if (ShowDebugOutput)
					Debug.LogWarning(GetType() + "::" + message);
			}
		}


	}
}
