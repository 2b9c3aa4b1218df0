/*
 * Sends messages to Unity's Debug log at info, warning or error level, formatting them first;
 * exceptions pass straight to Debug.LogException.
 */
using UnityEngine;

/// <summary>
/// The game's log: formatted lines to the engine's log.
/// </summary>
public static class Log
{
	public static void Out(string _format, params object[] _args)
	{
		Debug.Log(Format(_format, _args));
	}

	public static void Warning(string _format, params object[] _args)
	{
		Debug.LogWarning(Format(_format, _args));
	}

	public static void Error(string _format, params object[] _args)
	{
		Debug.LogError(Format(_format, _args));
	}

	public static void Exception(System.Exception _e)
	{
		Debug.LogException(_e);
	}

	private static string Format(string _format, object[] _args)
	{
		// Without arguments the text goes out as is, so a brace in it cannot make string.Format
		// throw.
		return _args == null || _args.Length == 0 ? _format : string.Format(_format, _args);
	}
}
