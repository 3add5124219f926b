// Stand-in for Prime31's Etcetera Android plugin: alerts and web views only log through Debug.Log; only the members the game calls.
//
// The start's device presses a button of the last alert shown by its caption (PressAlertButton), which
// raises EtceteraAndroidManager.alertButtonClickedEvent with that caption. Theme numbers are Android's
// AlertDialog themes (3 holo light, 5 device default light).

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
		static string[] s_alertButtons = new string[0];

		/// <summary>
		/// The start's device: presses the open alert's button with this caption; false when it has none.
		/// </summary>
		public static bool PressAlertButton(string caption)
		{
			if (Array.IndexOf(s_alertButtons, caption) < 0)
			{
				return false;
			}
			s_alertButtons = new string[0];
			Log("alert button pressed: " + caption);
			EtceteraAndroidManager.RaiseAlertButtonClicked(caption);
			return true;
		}

		public enum AlertDialogTheme
		{
			DeviceDefaultLight = 5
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
			s_alertButtons = new[] { positiveButton };
			Log("showAlert \"" + title + "\": \"" + message + "\" [" + positiveButton + "]");
		}

		public static void showAlert(string title, string message, string positiveButton, string negativeButton)
		{
			s_alertButtons = new[] { positiveButton, negativeButton };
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
		/// (caption of the button pressed).
		/// </summary>
		public static event Action<string> alertButtonClickedEvent;

		internal static void RaiseAlertButtonClicked(string caption)
		{
			if (alertButtonClickedEvent != null)
			{
				alertButtonClickedEvent(caption);
			}
		}
	}
}
