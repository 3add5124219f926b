/*
 * Draws a test panel with Unity's immediate-mode GUI for a Facebook login flow run through the
 * MBFacebookService assigned in the Inspector. Start subscribes five handlers to the service's
 * events, and OnDestroy removes the same five. The handlers only write m_stateText or change
 * Time.timeScale, and OnGUI reads those strings on every GUI pass. Buttons call Login,
 * CheckPermission, Feed and AppRequest on the service, and the CheckPermission callback writes
 * m_permissionsResult, which later passes draw.
 */
using UnityEngine;

public class FBExamplePrefabController : MonoBehaviour {
    public MBFacebookService m_facebookService;
    public string[] m_loginPermissions = new string[] { "public_profile", "user_friends" };

    private string m_stateText = "Facebook init...";
    /// <summary>
    /// Edited in the text field and split on commas when checking. It is kept apart from
    /// m_loginPermissions, so editing it does not change what Login requests.
    /// </summary>
    private string m_permissions = "public_profile,user_friends";
    private string m_permissionsResult = "not requested";

	// Use this for initialization

	void Start () {
        // Runs in Start rather than Awake so the service's Awake, which creates the wrapped
        // service these events attach to, has already run.
        m_facebookService.FacebookInitDoneEvent += HandleFacebookInitDoneEvent;
        m_facebookService.FacebookHideUnityEvent += HandleFacebookHideUnityEvent;
        m_facebookService.LoginStartedEvent += HandleLoginStartedEvent;
        m_facebookService.LoginSuccessEvent += HandleLoginSuccessEvent;
        m_facebookService.LoginFailedEvent += HandleLoginFailedEvent;
	}

    void OnDestroy() {
        m_facebookService.FacebookInitDoneEvent -= HandleFacebookInitDoneEvent;
        m_facebookService.FacebookHideUnityEvent -= HandleFacebookHideUnityEvent;
        m_facebookService.LoginStartedEvent -= HandleLoginStartedEvent;
        m_facebookService.LoginSuccessEvent -= HandleLoginSuccessEvent;
        m_facebookService.LoginFailedEvent -= HandleLoginFailedEvent;
    }

    void HandleLoginFailedEvent (string error) {
        m_stateText = "Facebook login failed with error - " + error;
    }

    void HandleFacebookHideUnityEvent (bool isGameShown) {
        Debug.LogWarning("FacebookHideUnityEvent fired with - " + isGameShown);

        // Pauses game time (timeScale 0) while the game is hidden and restores normal speed (1)
        // when it is shown again.
        if (!isGameShown) {
            Time.timeScale = 0;
        } else {
            Time.timeScale = 1;
        }
    }

    void HandleLoginSuccessEvent () {
        if ( m_facebookService.IsLoggedIn ) {
            m_stateText = "Facebook login with UserID - " + m_facebookService.UserID;
        }
    }

    void HandleLoginStartedEvent () {
        m_stateText = "Facebook login started";
    }

    void HandleFacebookInitDoneEvent () {
        m_stateText = "Facebook init done";
        // Reuses the success handler so a session that is already logged in when init finishes
        // shows its UserID without a new login.
        HandleLoginSuccessEvent();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI () {
        int x = 0;
        int y = 0;

        GUI.Label(new Rect(x, y, 300, 20), m_stateText);
        x += 350;
        GUI.Label(new Rect(x, y, 150, 20), "ID = " + m_facebookService.UserID);
        x += 250;
        GUI.Label(new Rect(x, y, 250, 20), "Name = " + m_facebookService.UserName);

        y += 30;
        x = 0;

        // Only a logged-out user gets the Login button; everything below is drawn only while
        // logged in.
        if (!m_facebookService.IsLoggedIn) {
            if (GUI.Button(new Rect(x, y, 150, 30), "Login")) {
                m_facebookService.Login(m_loginPermissions);
            }
        } else {
            GUI.Label(new Rect(x, y, 150, 30), "Logged In");
            x = 0;
            y += 50;

            GUI.Label(new Rect(x, y, 90, 30), "Permissions:");
            x += 100;
            // TextField returns the edited text on each pass and caps it at 150 characters.
            m_permissions = GUI.TextField(new Rect(x, y, 700, 30), m_permissions, 150);
            x = 0;
            y += 50;

            if (GUI.Button (new Rect(x, y, 250, 30), "Check Permissions")) {
                m_permissionsResult = "pending";
                // Split does not trim, so "public_profile, user_friends" yields "public_profile"
                // and " user_friends" with a leading space. The result text reads m_permissions
                // when the callback runs, not when the button was pressed.
                m_facebookService.CheckPermission(m_permissions.Split(','), (bool hasPermissions) => {
                    if (hasPermissions) {
                        m_permissionsResult = "TRUE. has - " + m_permissions;
                    } else {
                        m_permissionsResult = "FALSE. one of these is missing - " + m_permissions;
                    }
                });
            }
            x = 0;
            y += 50;
            GUI.Label(new Rect(x, y, 500, 30), m_permissionsResult);

            x = 0;
            y += 50;
            if (GUI.Button(new Rect(x, y, 250, 30), "Post Hello World!")) {
                m_facebookService.Feed(string.Empty, "http://www.studio-site.example/", "Hello World!", "It worked.  Yeah!", "Facebook test post. You should delete this.");
            }

            x = 0;
            y += 50;
            if (GUI.Button(new Rect(x, y, 250, 30), "App Request")) {
               m_facebookService.AppRequest("Hi there");
            }
        }
    }


}
