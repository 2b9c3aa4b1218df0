using System;
using System.Globalization;
using System.Text;

public static class Utils
{
	public static string ToBase64(string _text)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(_text));
	}

	public static string FromBase64(string _base64)
	{
		return Encoding.UTF8.GetString(Convert.FromBase64String(_base64));
	}

	public static float ParseFloat(string _s)
	{
		return float.Parse(_s, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	public static bool TryParseFloat(string _s, out float _result)
	{
		return float.TryParse(_s, NumberStyles.Float, CultureInfo.InvariantCulture, out _result);
	}

	/// <summary>A folder of the game's own (Data/Config...), under where the game lies.</summary>
	public static string GetGameDir(string _dir)
	{
		return System.IO.Path.Combine(UnityEngine.Application.dataPath, _dir);
	}

	public static int FastMax(int _a, int _b)
	{
		return _a > _b ? _a : _b;
	}

	public static int FastMin(int _a, int _b)
	{
		return _a < _b ? _a : _b;
	}
}
