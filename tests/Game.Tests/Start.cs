using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Play;
using UnityEngine;

/// <summary>Starts the game as play/ does, with its saved data in a fresh folder.</summary>
static class Start
{
	public static string NewDataPath()
	{
		string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	/// <summary>A fresh data folder holding these saved values, for a run to start from.</summary>
	public static string Saved(params (string key, int value)[] prefs)
	{
		Application.persistentDataPath = NewDataPath();
		foreach (var pref in prefs) PlayerPrefs.SetInt(pref.key, pref.value);
		return Application.persistentDataPath;
	}

	/// <summary>The analytics events the DeltaDNA stand-in recorded.</summary>
	public static List<(string name, Dictionary<string, object> parameters)> Events()
	{
		return DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance.RecordedEvents;
	}

	/// <summary>Boots the game and runs the device's commands, one a line.</summary>
	public static void Run(string commands = "", string dataPath = null)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Player.Log = null;
		Application.persistentDataPath = dataPath ?? NewDataPath();
		Game.Setup();
		Player.Launch();
		Device.Run(new StringReader(commands));
	}
}
