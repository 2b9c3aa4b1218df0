// Engine stand-in: where the game's data and the player's files lie.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>The game's data (Data/Config lies beside the program).</summary>
		public static string dataPath => AppContext.BaseDirectory;

		/// <summary>The player's files: GAME_USER_DATA if set, else UserData under the working folder.</summary>
		public static string persistentDataPath { get; internal set; } = Environment.GetEnvironmentVariable("GAME_USER_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "UserData");

		public static bool isPlaying => true;

		/// <summary>Opens a web page; here it is only written to the log.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}

	}
}
