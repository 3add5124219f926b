/*
 * Wraps the Facebook SDK's static FB calls behind one service object and reports progress through
 * C# events. InitService starts FB.Init, and its completion runs OnInitComplete. Login joins the
 * permissions and hands the result to LoginCallback, which raises success or failure and then
 * fetches the user's name into UserName. IsLoggedIn reads false until initialization and also
 * gates UserID and AccessToken.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;

namespace RALRENOR.Framework
{
    /// <summary>
    /// Wraps the Facebook SDK behind RALRENORFacebookService. Every call except InitService needs
    /// FB.Init to have completed, and the API, feed and request calls do nothing unless the user is
    /// logged in.
    /// </summary>
    public class TTGSDKFacebookService : RALRENORFacebookService
    {
        bool m_showDebugMessages = true;
        string m_userName = string.Empty;

        #region Events
        public event Action FacebookInitDoneEvent;
        public event Action<bool> FacebookHideUnityEvent;
        public event Action LoginStartedEvent;
        public event Action LoginSuccessEvent;
        public event Action<string> LoginFailedEvent;
        #endregion

        #region Interface Implementation
        #region Service Life Cycle
        public void InitService()
        {
            FBDebug("InitService() - called.");
            // OnInitComplete runs when initialization finishes, and HideUnity runs whenever the
            // SDK shows or hides the game.
            FB.Init(OnInitComplete, HideUnity);
        }
        #endregion

        #region Facebook Controls
        void OnInitComplete()
        {
            // Activation and the init event come before the session check, so listeners run before
            // the login state is logged.
            FB.ActivateApp();

            if (FacebookInitDoneEvent != null)
            {
                FacebookInitDoneEvent();
            }

            // Login if previous session was active
            if (FB.IsLoggedIn)
            {
                FBDebug("InitService() - User was logged in to Facebook already.");
            }
            else
            {
                FBDebug("InitService() - User was not logged in to Facebook.");
            }
        }

        public bool IsInitialized { get { return FB.IsInitialized; } }
        /// <summary>
        /// The FB.IsLoggedIn read is guarded, so before initialization this reports false without
        /// querying the SDK.
        /// </summary>
        public bool IsLoggedIn { get { return IsInitialized ? FB.IsLoggedIn : false; } }

        public void Login(string[] permissions)
        {
            if (!IsInitialized)
            {
                FBDebug("Login - Not Initialized.  Call InitService()", true);
                return;
            }

            // Raised only after the initialization check has passed.
            if (LoginStartedEvent != null)
            {
                LoginStartedEvent();
            }

            // Joins the names with commas: ["email", "user_friends"] becomes "email,user_friends",
            // and an empty array gives an empty string.
            string perms = string.Empty;
            bool isFirst = true;
            foreach (string perm in permissions)
            {
                if (isFirst)
                {
                    perms += perm;
                }
                else
                {
                    perms += "," + perm;
                }

                isFirst = false;
            }

            FB.Login(perms, LoginCallback);
        }

        public void CheckPermission(string[] permissions, Action<bool> callback)
        {
            if (!IsInitialized)
            {
                FBDebug("Login - Not Initialized.  Call InitService()", true);
                // Answers false at once, synchronously, when the SDK is not ready.
                callback(false);
                return;
            }

            FB.API("/me/permissions", HttpMethod.GET,
                delegate(FBResult getPermsRes)
                {
                    if (String.IsNullOrEmpty(getPermsRes.Error))
                    {
                        FBDebug("CheckPermission - JSON = " + getPermsRes.Text);
                        var responseObject = Json.Deserialize(getPermsRes.Text) as Dictionary<string, object>;

                        bool hasAllPermissions = true;
                        // If the response has no "data" list, hasAllPermissions stays true and the
                        // check passes.
                        if (responseObject.ContainsKey("data"))
                        {
                            // The loop below reads each list entry as an object with "permission"
                            // and "status" fields.
                            var dataObject = responseObject["data"] as List<object>;

                            // Loop thru permissions

                            foreach (var permRequired in permissions)
                            {
                                // Loop thru dataList to fine permission

                                bool foundPerm = false;
                                // A permission counts only with status "granted"; a declined entry
                                // with the same name does not. With an empty required list, the
                                // answer is true.
                                foreach (var data in dataObject)
                                {
                                    var dataList = data as Dictionary<string, object>;

                                    if (dataList.ContainsKey("permission") && (dataList["permission"] as string) == permRequired &&
                                        dataList.ContainsKey("status") && (dataList["status"] as string) == "granted")
                                    {
                                        foundPerm = true;
                                    }
                                }

                                if (!foundPerm)
                                {
                                    FBDebug("CheckPermission - Did not have permission - " + permRequired);
                                    hasAllPermissions = false;
                                }
                            }
                        }

                        // The callback runs once per call: here with the combined result, or below
                        // with false on error.
                        callback(hasAllPermissions);
                    }
                    else
                    {
                        FBDebug("CheckPermission() - Failed with error - " + getPermsRes.Error);

                        callback(false);
                    }
                });
        }

        public void LogOut()
        {
            // Logging out while already logged out does nothing.
            if (FB.IsLoggedIn)
            {
                FB.Logout();
            }
        }
        #endregion

        #region Facebook Data Info
        public bool ShowDebugOutput { get { return m_showDebugMessages; } set { m_showDebugMessages = value; } }
        /// <summary>
        /// Empty, not null, when not logged in or not initialized.
        /// </summary>
        public string UserID { get { return IsLoggedIn ? FB.UserId : string.Empty; } }
        /// <summary>
        /// Stays empty, or keeps an earlier name, until the name request after login returns.
        /// </summary>
        public string UserName { get { return m_userName; } private set { m_userName = value; } }
        public string AccessToken { get { return IsLoggedIn ? FB.AccessToken : string.Empty; } }
        #endregion

        #region FB API Functions
        public void CallAPI(string path, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> data)
        {
            // When not logged in, the request is not sent and the callback never runs.
            if (IsLoggedIn)
            {
                FB.API(path, method, callback, data);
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
            FacebookDelegate callback = null)
        {
            if (IsLoggedIn)
            {
                // Forwards every argument unchanged; the defaults here, empty strings and nulls,
                // are passed through as they are.
                FB.Feed(toId, link, linkName, linkCaption, linkDescription, picture, mediaSource, actionName, actionLink, reference, data, callback);
            }
        }

        public void AppRequest(string message,
            string[] to = null,
            List<object> filters = null,
            string[] excludeIds = null,
            int? maxRecipients = null,
            string data = "",
            string title = "",
            FacebookDelegate callback = null)
        {
            if (IsLoggedIn)
            {
                // Skipped when not logged in, and then the callback never runs.
                FB.AppRequest(message,
                    to,
                    filters,
                    excludeIds,
                    maxRecipients,
                    data,
                    title,
                    callback);
            }
        }
        #endregion
        #endregion

        #region Private Members
        void HideUnity(bool isGameShown)
        {
            FBDebug("HideUnity() - isGameShown = " + isGameShown);

            if (FacebookHideUnityEvent != null)
            {
                // The flag is inverted: listeners get true when the game is hidden.
                FacebookHideUnityEvent(!isGameShown);
            }
        }

        void FBDebug(string message, bool isError = false)
        {
            // Errors are always logged; other messages are logged only when ShowDebugOutput is on.
            if (isError)
            {
                Debug.LogError(this.GetType() + "::" + message);
            }
            else
            {
                if (ShowDebugOutput)
                {
                    Debug.LogWarning(this.GetType() + "::" + message);
                }
            }
        }

        void LoginCallback(FBResult result)
        {
            // A null or empty Error counts as success.
            if (string.IsNullOrEmpty(result.Error))
            {
                FBDebug("Login() - Success, with ID - " + UserID);

                if (LoginSuccessEvent != null)
                {
                    // Raised before the name request below is even sent, so handlers cannot rely
                    // on UserName yet.
                    LoginSuccessEvent();
                }

                // Get Facebook user name
                FB.API("/me?fields=name", HttpMethod.GET, delegate(FBResult nameResult)
                {
                    if (string.IsNullOrEmpty(nameResult.Error))
                    {
                        FBDebug("Login - JSON = " + nameResult.Text);
                        var responseObject = Json.Deserialize(nameResult.Text) as Dictionary<string, object>;

                        UserName = responseObject["name"] as string;
                    }
                    else
                    {
                        FBDebug("Login - Cannot retrieve the user's name");
                    }
                });
            }
            else
            {
                // Logged as an error whatever ShowDebugOutput says.
                FBDebug("Login() - Failure - Error - " + result.Error, true);

                if (LoginFailedEvent != null)
                {
                    // The SDK's error text is passed on to listeners unchanged.
                    LoginFailedEvent(result.Error);
                }
            }
        }

        /// <summary>
        /// Parses a name response the same way as the callback inside LoginCallback, setting
        /// UserName on success and only logging on error.
        /// </summary>
        void UserNameCheck(FBResult nameResult)
        {
            if (string.IsNullOrEmpty(nameResult.Error))
            {
                FBDebug("Login - JSON = " + nameResult.Text);
                var responseObject = Json.Deserialize(nameResult.Text) as Dictionary<string, object>;

                UserName = responseObject["name"] as string;
            }
            else
            {
                FBDebug("Login - Cannot retrieve the user's name");
            }
        }
        #endregion
    }
}
