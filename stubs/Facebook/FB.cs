// Stand-in for the Facebook Unity SDK: sign-in service, no network; only the members the game calls.
//
// Init completes at once and calls its delegate. Login signs in a local user and answers through
// its delegate. API, Feed and AppRequest answer through their delegates before they return, with
// JSON the callers can read back through Facebook.MiniJSON.Json:
//   "/me" (with or without "?fields=...")  {"id":"<UserId>","name":"Local Player"}
//   "/me/permissions"                       {"data":[{"permission":"<name>","status":"granted"},...]}
//                                           listing public_profile and every name asked for at login
//   any other path                          {"data":[]}
// A call made without a delegate has its answer logged. Calls that need a session answer with an
// Error while no user is logged in. The HideUnity delegate
// is never called, as no dialog covers the game here.
// Read-back for tests: FB.RecordedCalls lists every call made, e.g. "API GET /me?fields=name".

using System.Collections.Generic;
using System.Text.Json;
using Facebook;
using UnityEngine;

public static class FB
{
	const string LocalUserId = "100000000000001";
	const string LocalUserName = "Local Player";
	const string LocalAccessToken = "LOCAL-ACCESS-TOKEN";

	static bool s_isInitialized;
	static bool s_isLoggedIn;
	static readonly List<string> s_grantedPermissions = new List<string>();
	static int s_postCount;

	/// <summary>
	/// Read-back for tests: one line per call, in call order.
	/// </summary>
	public static readonly List<string> RecordedCalls = new List<string>();

	public static bool IsInitialized { get { return s_isInitialized; } }

	public static bool IsLoggedIn { get { return s_isLoggedIn; } }

	/// <summary>
	/// Empty while no user is logged in.
	/// </summary>
	public static string UserId { get { return s_isLoggedIn ? LocalUserId : string.Empty; } }

	/// <summary>
	/// Empty while no user is logged in.
	/// </summary>
	public static string AccessToken { get { return s_isLoggedIn ? LocalAccessToken : string.Empty; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
	{
		Record("Init");
		s_isInitialized = true;
		if (onInitComplete != null)
		{
			onInitComplete();
		}
	}

	public static void ActivateApp()
	{
		Record("ActivateApp");
	}

	/// <summary>
	/// scope is a comma-separated list of permission names. Before Init the answer is an error
	/// and nobody is signed in.
	/// </summary>
	public static void Login(string scope, FacebookDelegate callback)
	{
		Record("Login " + scope);

		if (!s_isInitialized)
		{
			Answer(callback, ErrorResult("FB.Init has not been called."));
			return;
		}

		s_grantedPermissions.Clear();
		s_grantedPermissions.Add("public_profile");
		if (!string.IsNullOrEmpty(scope))
		{
			foreach (string name in scope.Split(','))
			{
				string trimmed = name.Trim();
				if (trimmed.Length > 0 && !s_grantedPermissions.Contains(trimmed))
				{
					s_grantedPermissions.Add(trimmed);
				}
			}
		}
		s_isLoggedIn = true;

		Dictionary<string, object> body = new Dictionary<string, object>();
		body["is_logged_in"] = true;
		body["user_id"] = LocalUserId;
		body["access_token"] = LocalAccessToken;
		body["granted_scopes"] = string.Join(",", s_grantedPermissions);
		Answer(callback, new FBResult(JsonSerializer.Serialize(body), null));
	}

	public static void Logout()
	{
		Record("Logout");
		s_isLoggedIn = false;
		s_grantedPermissions.Clear();
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		Record("API " + method + " " + query);

		if (!s_isLoggedIn)
		{
			Answer(callback, ErrorResult("No user is logged in."));
			return;
		}

		string path = query ?? string.Empty;
		int queryStart = path.IndexOf('?');
		if (queryStart >= 0)
		{
			path = path.Substring(0, queryStart);
		}
		path = path.TrimEnd('/');

		Dictionary<string, object> body = new Dictionary<string, object>();
		if (path == "/me" || path == "me")
		{
			body["id"] = LocalUserId;
			body["name"] = LocalUserName;
		}
		else if (path == "/me/permissions" || path == "me/permissions")
		{
			List<object> data = new List<object>();
			foreach (string name in s_grantedPermissions)
			{
				Dictionary<string, object> entry = new Dictionary<string, object>();
				entry["permission"] = name;
				entry["status"] = "granted";
				data.Add(entry);
			}
			body["data"] = data;
		}
		else
		{
			body["data"] = new List<object>();
		}

		Answer(callback, new FBResult(JsonSerializer.Serialize(body), null));
	}

	public static void Feed(string toId = "",
		string link = "",
		string linkName = "",
		string linkCaption = "",
		string linkDescription = "",
		string picture = "",
		string mediaSource = "",
		string actionName = "",
		string actionLink = "",
		string reference = "",
		Dictionary<string, string[]> properties = null,
		FacebookDelegate callback = null)
	{
		Record("Feed " + link);

		if (!s_isLoggedIn)
		{
			Answer(callback, ErrorResult("No user is logged in."));
			return;
		}

		s_postCount++;
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["id"] = LocalUserId + "_" + s_postCount;
		Answer(callback, new FBResult(JsonSerializer.Serialize(body), null));
	}

	public static void AppRequest(string message,
		string[] to = null,
		List<object> filters = null,
		string[] excludeIds = null,
		int? maxRecipients = null,
		string data = "",
		string title = "",
		FacebookDelegate callback = null)
	{
		Record("AppRequest " + message);

		if (!s_isLoggedIn)
		{
			Answer(callback, ErrorResult("No user is logged in."));
			return;
		}

		s_postCount++;
		List<object> recipients = new List<object>();
		if (to != null)
		{
			recipients.AddRange(to);
		}
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["request"] = s_postCount.ToString();
		body["to"] = recipients;
		Answer(callback, new FBResult(JsonSerializer.Serialize(body), null));
	}

	static FBResult ErrorResult(string message)
	{
		Dictionary<string, object> error = new Dictionary<string, object>();
		error["message"] = message;
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["error"] = error;
		return new FBResult(JsonSerializer.Serialize(body), message);
	}

	/// <summary>Hands the result to the caller's delegate; a call made without one gets its answer logged.</summary>
	static void Answer(FacebookDelegate callback, FBResult result)
	{
		if (callback != null)
		{
			callback(result);
		}
		else
		{
			Debug.Log("[FB stand-in] answer " + result.Text);
		}
	}

	static void Record(string call)
	{
		RecordedCalls.Add(call);
		Debug.Log("[FB stand-in] " + call);
	}
}

/// <summary>
/// What the SDK hands back: the response text and, on failure, an error message (null or empty
/// on success).
/// </summary>
public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }

	public string Error { get; private set; }
}
