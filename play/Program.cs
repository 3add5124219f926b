// The start: sets up Unity's part, loads build index 0 and runs the device's commands from standard input.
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
			Game.Setup();
			Player.Launch();
			Device.Run(Console.In);
			Debug.Log("Quit");
		}
	}
}
