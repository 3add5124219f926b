// Stand-in for Prime31's GPGManager: the Play Game Services events, as the game subscribes them; raised by the PlayGameServices stand-in.

using System;
using System.Collections.Generic;

namespace Prime31
{
	/// <summary>
	/// Raised by PlayGameServices: authenticationSucceededEvent (player id) and licenseCheckFailedEvent
	/// on a later frame after authenticate; inside the call, submitScoreSucceededEvent or
	/// submitScoreFailedEvent from submitScore. The others are declared because the game subscribes
	/// them but nothing here raises them: userSignedOutEvent reports a sign-out made in the Play
	/// Games screens, not the game's own signOut call.
	/// </summary>
	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;
		public static event Action userSignedOutEvent;
		public static event Action<string> reloadDataForKeyFailedEvent;
		public static event Action<string> reloadDataForKeySucceededEvent;
		public static event Action licenseCheckFailedEvent;
		public static event Action<string> profileImageLoadedAtPathEvent;
		public static event Action<string> finishedSharingEvent;
		public static event Action<GPGPlayerInfo, string> loadPlayerCompletedEvent;
		/// <summary>
		/// (leaderboard id, error).
		/// </summary>
		public static event Action<string, string> submitScoreFailedEvent;
		/// <summary>
		/// (leaderboard id, report with "leaderboardId", "score" (long) and "scoreTag").
		/// </summary>
		public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
		public static event Action<string, string> loadScoresFailedEvent;
		public static event Action<List<GPGScore>> loadScoresSucceededEvent;
		public static event Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceededEvent;
		public static event Action<string, string> loadCurrentPlayerLeaderboardScoreFailedEvent;

		internal static void RaiseAuthenticationSucceeded(string playerId)
		{
			Action<string> handler = authenticationSucceededEvent;
			if (handler != null)
			{
				handler(playerId);
			}
		}

		internal static void RaiseLicenseCheckFailed()
		{
			Action handler = licenseCheckFailedEvent;
			if (handler != null)
			{
				handler();
			}
		}

		internal static void RaiseSubmitScoreSucceeded(string leaderboardId, Dictionary<string, object> report)
		{
			Action<string, Dictionary<string, object>> handler = submitScoreSucceededEvent;
			if (handler != null)
			{
				handler(leaderboardId, report);
			}
		}

		internal static void RaiseSubmitScoreFailed(string leaderboardId, string error)
		{
			Action<string, string> handler = submitScoreFailedEvent;
			if (handler != null)
			{
				handler(leaderboardId, error);
			}
		}
	}
}
