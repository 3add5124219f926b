/*
 * Drives a game services button. Each public click handler first checks for an internet connection
 * and shows an Android alert when there is none. OnClick starts sign-in for a player who is not
 * logged in; for a logged-in player it offers a sign-out dialog, whose answer arrives through a
 * static event handler. The achievements and leaderboards handlers open those screens only for a
 * signed-in player and otherwise show a sign-in notice. The PlayerPrefs flag PGS_UserLoggedOut
 * records whether the player chose to sign out.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31;
using RALRENOR.Framework;

public class GameCenterButtonClick : MonoBehaviour
{
	private CInternetConnectionTester internet;
	void Start ()
	{
		internet = GetComponent<CInternetConnectionTester> ();
	}

	static void NoConnection ()
	{
		EtceteraAndroid.setAlertDialogTheme (EtceteraAndroid.AlertDialogTheme.DeviceDefaultLight);
		EtceteraAndroid.showAlert ("NO INTERNET", "You need to be connected to the internet for this functionality.", "Okay");
	}

	static void ShowWhenConnected ()
	{
		// Subscribes before the alert is shown so the button choice is caught; LogoutChoice
		// unsubscribes itself, so each dialog gets one handler call.
		EtceteraAndroidManager.alertButtonClickedEvent += LogoutChoice;
		EtceteraAndroid.setAlertDialogTheme (EtceteraAndroid.AlertDialogTheme.DeviceDefaultLight);
		EtceteraAndroid.showAlert ("PLAY GAME SERVICES - Sign Out?", "Stay signed in for Achievement and Leaderboard features!", "Sign Out", "Stay Connected");
	}

	static void LogoutChoice (string userSelection)
	{
		Debug.Log ("LogoutChoice:" + userSelection);
		EtceteraAndroidManager.alertButtonClickedEvent -= LogoutChoice;
		if (!string.IsNullOrEmpty (userSelection)) {
			// The choice arrives as the pressed button's label text, so this string has to match
			// the label passed to showAlert; any other answer, including Stay Connected, leaves
			// the session as it is.
			if (userSelection == "Sign Out") {
				PlayerPrefs.SetInt ("PGS_UserLoggedOut", 1);
				PlayerPrefs.Save ();
				PlayGameServices.signOut ();
			}
		}
	}

	static void ShowWhenConnectedAchievements ()
	{
		Debug.Log ("ShowWhenConnected->showAchievements");

		PlayGameServices.showAchievements ();
	}

	static void ShowWhenConnectedLeaderboards ()
	{
		PlayGameServices.showLeaderboards ();
	}

	static void ConnectToPGS ()
	{
		Debug.Log ("GameCenterButtonClick::Authenticate");
		// Clears the signed-out flag right after authentication is started, so an explicit sign-in
		// resets the stored sign-out choice.
		PlayGameServices.authenticate ();
		//temp_fix_for_PGS_SIGN_OUT
		PlayerPrefs.SetInt ("PGS_UserLoggedOut", 0);
		PlayerPrefs.Save ();
		Debug.Log ("->PGS_UserLoggedOut=" + PlayerPrefs.GetInt ("PGS_UserLoggedOut"));
	}

	static void ConnectToPGSMessage ()
	{
		EtceteraAndroid.setAlertDialogTheme (EtceteraAndroid.AlertDialogTheme.DeviceDefaultLight);
		EtceteraAndroid.showAlert ("PLAY GAME SERVICES", "You need to be signed into Play Game Services for this functionality.", "Okay");
		Debug.LogWarning ("Google Play - user is not loggedIn.");
	}

	static void Connected ()
	{
		if (CServices.Instance.gameCenterService.IsLoggedIn (true)) {
			PlayerPrefs.SetInt ("PGS_UserLoggedOut", 0);
			PlayerPrefs.Save ();
			ShowWhenConnected ();
		} else {
			ConnectToPGS ();
		}
	}

	public void OnClick ()
	{
		if (CInternetConnectionTester.HasConnection ()) {
			Debug.Log ("Internet is connected:"); 
			Connected ();
		} else {
			NoConnection ();
		}
	}

	public void OnClickAchievements ()
	{
		if (CInternetConnectionTester.HasConnection ()) {
			Debug.Log ("Internet is connected:"); 
			
			if (CServices.Instance.gameCenterService.IsLoggedIn (true)) {
				ShowWhenConnectedAchievements ();
			} else {
				ConnectToPGSMessage ();			
			}
			
		} else {
			NoConnection ();
		}
	}

	public void OnClickLeaderboards ()
	{
		if (CInternetConnectionTester.HasConnection ()) {
			Debug.Log ("Internet is connected:"); 
			
			if (CServices.Instance.gameCenterService.IsLoggedIn (true)) {
				ShowWhenConnectedLeaderboards ();
			} else {
				ConnectToPGSMessage ();			
			}
			
		} else {
			NoConnection ();
		}
	}
}
