// Stand-in for Prime31's Play Game Services plugin: a local sign-in service, no network; only the members the game calls.
//
// authenticate signs a local player in on a later frame and raises GPGManager.authenticationSucceededEvent,
// then the licence check, which always refuses: GPGManager.licenseCheckFailedEvent. signOut signs out without
// raising anything. Scores, achievements and the leaderboard and achievement screens are recorded
// while a player is signed in and ignored (logged) otherwise.
// Read-back for tests: submittedScores, revealedAchievements, unlockedAchievements, shownViews.

using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class PlayGameServices
	{
		const string LocalPlayerId = "LOCAL-PLAYER-1";
		const string LocalPlayerName = "Local Player";

		static bool s_signedIn;

		/// <summary>
		/// Read-back for tests: every score accepted by submitScore, in order.
		/// </summary>
		public static readonly List<(string leaderboardId, long score, string scoreTag)> submittedScores = new List<(string leaderboardId, long score, string scoreTag)>();

		/// <summary>
		/// Read-back for tests: achievement ids passed to revealAchievement while signed in.
		/// </summary>
		public static readonly List<string> revealedAchievements = new List<string>();

		/// <summary>
		/// Read-back for tests: achievement ids passed to unlockAchievement while signed in.
		/// </summary>
		public static readonly List<string> unlockedAchievements = new List<string>();

		/// <summary>
		/// Read-back for tests: screens opened while signed in: "achievements", "leaderboards" or
		/// "leaderboard:&lt;id&gt;".
		/// </summary>
		public static readonly List<string> shownViews = new List<string>();

		public static void enableDebugLog(bool shouldEnable)
		{
			Log("enableDebugLog(" + shouldEnable + ")");
		}

		public static void setWelcomeBackToastSettings(GPGToastPlacement placement, int offset)
		{
			Log("setWelcomeBackToastSettings(" + placement + ", " + offset + ")");
		}

		public static void authenticate()
		{
			Log("authenticate");
			// The service answers after the call returns, once the frame's Updates have run.
			Player.Schedule(Time.time, () =>
			{
				s_signedIn = true;
				GPGManager.RaiseAuthenticationSucceeded(LocalPlayerId);

				Log("licence check refused");
				GPGManager.RaiseLicenseCheckFailed();
			});
		}

		public static void signOut()
		{
			Log("signOut");
			s_signedIn = false;
		}

		public static bool isSignedIn()
		{
			return s_signedIn;
		}

		/// <summary>
		/// The signed-in player, or null when nobody is signed in.
		/// </summary>
		public static GPGPlayerInfo getLocalPlayerInfo()
		{
			if (!s_signedIn)
			{
				return null;
			}

			GPGPlayerInfo info = new GPGPlayerInfo();
			info.playerId = LocalPlayerId;
			info.name = LocalPlayerName;
			return info;
		}

		public static void showAchievements()
		{
			ShowView("achievements");
		}

		public static void showLeaderboards()
		{
			ShowView("leaderboards");
		}

		public static void showLeaderboard(string leaderboardId)
		{
			ShowView("leaderboard:" + leaderboardId);
		}

		/// <summary>
		/// Signed in: recorded, then submitScoreSucceededEvent. Signed out: submitScoreFailedEvent.
		/// </summary>
		public static void submitScore(string leaderboardId, long score, string scoreTag)
		{
			if (!s_signedIn)
			{
				Log("submitScore(" + leaderboardId + ", " + score + ") refused: not signed in");
				GPGManager.RaiseSubmitScoreFailed(leaderboardId, "Not signed in.");
				return;
			}

			Log("submitScore(" + leaderboardId + ", " + score + ", \"" + scoreTag + "\")");
			submittedScores.Add((leaderboardId, score, scoreTag));

			Dictionary<string, object> report = new Dictionary<string, object>();
			report["leaderboardId"] = leaderboardId;
			report["score"] = score;
			report["scoreTag"] = scoreTag;
			GPGManager.RaiseSubmitScoreSucceeded(leaderboardId, report);
		}

		public static void revealAchievement(string achievementId)
		{
			if (!s_signedIn)
			{
				Log("revealAchievement(" + achievementId + ") ignored: not signed in");
				return;
			}

			Log("revealAchievement(" + achievementId + ")");
			revealedAchievements.Add(achievementId);
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			if (!s_signedIn)
			{
				Log("unlockAchievement(" + achievementId + ") ignored: not signed in");
				return;
			}

			Log("unlockAchievement(" + achievementId + ", " + showsCompletionNotification + ")");
			unlockedAchievements.Add(achievementId);
		}

		static void ShowView(string view)
		{
			if (!s_signedIn)
			{
				Log("show " + view + " ignored: not signed in");
				return;
			}

			Log("show " + view);
			shownViews.Add(view);
		}

		static void Log(string message)
		{
			Debug.Log("[PlayGameServices stand-in] " + message);
		}
	}
}
