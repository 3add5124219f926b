using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Play;
using UnityEngine;

/// <summary>Starts the game as play/ does, with its saved data in a fresh folder.</summary>
static class Start
{
	/// <summary>Device commands that open chapter 1, level 1 from the menu, before its tutorial shows.</summary>
	public const string Level1 = Chapter1 + "Level1/Unlocked/Button\n";
	/// <summary>Chapter 1, level 2, open once level 1 has a saved star.</summary>
	public const string Level2 = Chapter1 + "Level2/Unlocked/Button\n";
	const string Chapter1 = "click LevelSelectMenu/Chapters/Badges/ChapterBadge(Clone)\nclick LevelSelectMenu/Levels/Patches/Group 1/";
	/// <summary>The same, past the intro and the closed tutorial, ready to aim.</summary>
	public const string Level1Playing = Level1 + Playing;
	/// <summary>Past a level's intro and its closed tutorial, ready to aim.</summary>
	public const string Playing = "wait 5\nclick Canvas_InGame/TutorialPopup/Background/CloseButton\nwait 2";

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

	/// <summary>Boots the game with the start's arguments and runs the device's commands, one a line.</summary>
	public static void Run(string commands = "", string dataPath = null, params string[] args)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Player.Log = null;
		Events().Clear();
		Application.persistentDataPath = dataPath ?? NewDataPath();
		Program.Launch(args);
		Device.Run(new StringReader(commands));
	}
}
