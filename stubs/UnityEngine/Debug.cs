// Engine stand-in: the engine's log, written to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}

		/// <summary>A line in the scene view: nothing is drawn.</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void LogException(Exception e)
		{
			Console.WriteLine("Exception: " + e);
		}
	}
}
