// Stand-in for Prime31's Play Game Services data types; only the members the game reads.

namespace Prime31
{
	public enum GPGToastPlacement
	{
		Bottom_Center
	}

	public class GPGPlayerInfo
	{
		public string playerId;
		public string name;

		public override string ToString()
		{
			return "[GPGPlayerInfo: playerId=" + playerId + ", name=" + name + "]";
		}
	}

	/// <summary>
	/// Carried by the score events the game subscribes; nothing here loads scores, so none is made.
	/// </summary>
	public class GPGScore
	{
	}

	public class GPGLeaderboardMetadata
	{
		public string leaderboardId;
	}
}
