// Stand-in for the deltaDNA SDK's settings object; only the members the game sets.

namespace DeltaDNA
{
	public class Settings
	{
		public bool DebugMode { get; set; }
	}
}
