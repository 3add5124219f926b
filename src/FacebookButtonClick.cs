/*
 * Handles a tap on a Facebook button. With an internet connection it either starts a Facebook
 * login or, once logged in, posts a fixed feed message through the shared services object. Without
 * a connection it shows an Android alert dialog instead.
 */
using UnityEngine;
using RALRENOR.Framework;

/// <summary>
/// This class should be place on every Facebook button
/// </summary>
[RequireComponent(typeof(CInternetConnectionTester))]
public class FacebookButtonClick : MonoBehaviour 
{
	private CInternetConnectionTester internet;
	void Start()
	{
		internet = GetComponent<CInternetConnectionTester> ();

	}

    /// <summary>
    /// When not logged in, a tap only starts the login and posts nothing, so a further tap is
    /// needed to post the feed message.
    /// </summary>
    public static void Connect()
    {
        if (!CServices.Instance.facebookServicePrefab.IsLoggedIn)
        {
            Debug.Log("Not Logged-in to FB - attempt Login!");
            CServices.Instance.facebookServicePrefab.Login();
        }
		else
		{
			// post to feed
			Debug.Log("Already logged in");
			var message = "I'm playing Scouts Guide to The Zombie Apocalypse.";
			message += " Check it out!";
			CServices.Instance.facebookServicePrefab.Feed(string.Empty, "http://www.movie-site.example/", "Scouts Vs. Zombies", "Sample Studio", message, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		}
    }

    public static void NoConnection()
    {
        Debug.Log("NoConnection!");
        // The dialog theme is set before the alert is shown so that the alert below uses it.
        Prime31.EtceteraAndroid.setAlertDialogTheme(Prime31.EtceteraAndroid.AlertDialogTheme.DeviceDefaultLight);
        Prime31.EtceteraAndroid.showAlert("NO INTERNET", "You need to be connected to the internet for this functionality.", "Okay");
    }

	/// <summary>
	/// Button handler that checks the connection through the static HasConnection call rather than
	/// the component cached in Start.
	/// </summary>
	public void OnClick()
	{
        Debug.Log("FacebookButtonClick -> OnClick");
        if (CInternetConnectionTester.HasConnection())
        {
            Debug.Log("Internet is connected:");
            Connect();
        }
        else
        {
            NoConnection();
        }
	}
}
