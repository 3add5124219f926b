// Stand-in for Prime31's Etcetera Android plugin: alerts and web views only log through Debug.Log; only the members the game calls.
//
// No alert button is ever pressed here, so EtceteraAndroidManager.alertButtonClickedEvent is never
// raised. Theme numbers are Android's AlertDialog themes (3 holo light, 5 device default light).

using System;
using UnityEngine;

namespace Prime31
{
	public enum AlertDialogTheme
	{
		holo_light = 3
	}

	public static class EtceteraAndroid
	{
		public enum AlertDialogTheme
		{
			DeviceDefaultLight = 5
		}

		public static void setAlertDialogTheme(int theme)
		{
			Log("setAlertDialogTheme(" + theme + ")");
		}

		public static void setAlertDialogTheme(global::Prime31.AlertDialogTheme theme)
		{
			Log("setAlertDialogTheme(" + theme + ")");
		}

		public static void setAlertDialogTheme(AlertDialogTheme theme)
		{
			Log("setAlertDialogTheme(" + theme + ")");
		}

		public static void showAlert(string title, string message, string positiveButton)
		{
			Log("showAlert \"" + title + "\": \"" + message + "\" [" + positiveButton + "]");
		}

		public static void showAlert(string title, string message, string positiveButton, string negativeButton)
		{
			Log("showAlert \"" + title + "\": \"" + message + "\" [" + positiveButton + "] [" + negativeButton + "]");
		}

		public static void showCustomWebView(string url, bool disableTitle, bool disableBackButton)
		{
			Log("showCustomWebView(" + url + ", disableTitle " + disableTitle + ", disableBackButton " + disableBackButton + ")");
		}

		static void Log(string message)
		{
			Debug.Log("[EtceteraAndroid stand-in] " + message);
		}
	}

	public static class EtceteraAndroidManager
	{
		/// <summary>
		/// (caption of the button pressed). Never raised: no alert button is pressed here.
		/// </summary>
		public static event Action<string> alertButtonClickedEvent;
	}
}
