using UnityEngine;

namespace RALRENOR.Framework
{
	/// <summary>
	/// Payload given to game event subscribers.
	/// </summary>
	public class GameEventData
	{
		public string m_EventId;
	}
}
