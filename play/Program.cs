// The start: sets up Unity's part, loads the first scene (build index 0 or the one its arguments name) and runs the device's commands from standard input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Play
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
				?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "zombie-game");
			Launch(args);
			Device.Run(Console.In);
			Debug.Log("Quit");
		}

		/// <summary>Sets up Unity's part and loads build index 0, or the scene named, or with "--edit SCENE" builds that scene outside play, as the editor opens it.</summary>
		public static void Launch(params string[] args)
		{
			bool edit = args.Length > 1 && args[0] == "--edit";
			Application.isPlaying = !edit;
			Application.isEditor = edit;
			Game.Setup();
			Player.Launch(args.Length > 0 ? args[args.Length - 1] : null);
		}
	}
}
