// Stand-in for the old global-namespace MasterAudio: an audio device with no output that keeps the playlist state; only the members the game calls.
//
// Read-back for tests: CurrentPlaylistName, IsPlaylistPlaying, PlaylistVolume and PlayedSounds.
// Every change is logged with Debug.Log, so the music toggle shows in the log.

using System.Collections.Generic;
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
	/// <summary>
	/// Read-back for tests: the playlist last changed to or started, null before any.
	/// </summary>
	public static string CurrentPlaylistName;

	/// <summary>
	/// Read-back for tests: true from a start until StopAllPlaylists.
	/// </summary>
	public static bool IsPlaylistPlaying;

	/// <summary>
	/// Read-back for tests: the volume of all playlists, 0 to 1. A fade reaches its target at once.
	/// </summary>
	public static float PlaylistVolume = 1f;

	/// <summary>
	/// Read-back for tests: sound group names passed to PlaySound, in order.
	/// </summary>
	public static readonly List<string> PlayedSounds = new List<string>();

	/// <summary>
	/// Makes playlistName current; it plays from its first clip when playFirstClip is true and
	/// stays stopped otherwise.
	/// </summary>
	public static void ChangePlaylistByName(string playlistName, bool playFirstClip)
	{
		CurrentPlaylistName = playlistName;
		IsPlaylistPlaying = playFirstClip;
		Log("ChangePlaylistByName(" + playlistName + ", " + playFirstClip + ")");
	}

	/// <summary>
	/// Makes playlistName current and plays it.
	/// </summary>
	public static void StartPlaylist(string playlistName)
	{
		CurrentPlaylistName = playlistName;
		IsPlaylistPlaying = true;
		Log("StartPlaylist(" + playlistName + ")");
	}

	public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime)
	{
		PlaylistVolume = targetVolume;
		Log("FadeAllPlaylistsToVolume(" + targetVolume + ", " + fadeTime + "s)");
	}

	/// <summary>
	/// Stops the music; the current playlist stays current.
	/// </summary>
	public static void StopAllPlaylists()
	{
		IsPlaylistPlaying = false;
		Log("StopAllPlaylists");
	}

	public static void PlaySound(string soundGroupName)
	{
		PlayedSounds.Add(soundGroupName);
		Log("PlaySound(" + soundGroupName + ")");
	}

	static void Log(string message)
	{
		Debug.Log("[MasterAudio stand-in] " + message + " -> playlist " + (CurrentPlaylistName ?? "(none)") + (IsPlaylistPlaying ? " playing" : " stopped") + ", volume " + PlaylistVolume);
	}
}
