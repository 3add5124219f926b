// Stand-in for MasterAudio's EventSounds component and its AudioEventGroup: plays nothing, logs each request; only the members the game uses.
//
// Read-back for tests: EventSounds.PlayedEvents lists every PlaySounds call (component, event type).

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sounds one event of an EventSounds component plays; set up in the editor, opaque to the game.
/// </summary>
public class AudioEventGroup
{
}

public class EventSounds : MonoBehaviour
{
	public enum EventType
	{
		OnStart,
		OnDisable
	}

	public bool useStartSound;
	public AudioEventGroup startSound = new AudioEventGroup();
	public bool useDisableSound;
	public AudioEventGroup disableSound = new AudioEventGroup();

	/// <summary>
	/// Read-back for tests: every PlaySounds call, in order.
	/// </summary>
	public static readonly List<(EventSounds sounds, EventType eventType)> PlayedEvents = new List<(EventSounds sounds, EventType eventType)>();

	public void PlaySounds(AudioEventGroup eventGroup, EventType eType)
	{
		PlayedEvents.Add((this, eType));
		Debug.Log("[EventSounds stand-in] PlaySounds(" + eType + ") on " + name);
	}
}
