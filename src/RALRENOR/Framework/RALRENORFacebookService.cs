/*
 * Declares a Facebook service that uses the Facebook SDK types HttpMethod and FacebookDelegate. It
 * provides events for init done, hiding Unity, and login start, success and failure. It also
 * covers init, login with permissions, permission checks, logout, the user ID, name and access
 * token, Graph API calls, feed posts and app requests.
 */
using System;
using System.Collections.Generic;

namespace RALRENOR.Framework {
    public interface RALRENORFacebookService
    {
        event Action FacebookInitDoneEvent;
        event Action<bool> FacebookHideUnityEvent;
        event Action LoginStartedEvent;
        event Action LoginSuccessEvent;
        event Action<string> LoginFailedEvent;

        void InitService();
        bool IsInitialized { get; }
        bool IsLoggedIn { get; }
        void Login(string[] permissions);
        /// <summary>
        /// CheckPermission has no return value, so its answer arrives only through the bool
        /// callback.
        /// </summary>
        void CheckPermission(string[] permissions, Action<bool> callback);
        void LogOut();
        bool ShowDebugOutput { get; set; }
        string UserID { get; }
        string UserName { get; }
        string AccessToken { get; }

        /// <summary>
        /// CallAPI returns nothing; the response reaches the caller through the FacebookDelegate
        /// callback.
        /// </summary>
        void CallAPI(string path, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, Dictionary<string, string> data);

        /// <summary>
        /// Every Feed parameter is optional: strings default to empty and data and callback default
        /// to null, so callers name only the fields they need.
        /// </summary>
        void Feed(   string toId = "",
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
                    Facebook.FacebookDelegate callback = null);

        /// <summary>
        /// Only message is required; maxRecipients is a nullable int, so null can stand for no
        /// limit being given.
        /// </summary>
        void AppRequest(string message,
                        string[] to = null,
                        List<object> filters = null,
                        string[] excludeIds = null,
                        int? maxRecipients = null,
                        string data = "",
                        string title = "",
                        Facebook.FacebookDelegate callback = null);
    }
}
