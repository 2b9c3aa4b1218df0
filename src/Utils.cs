using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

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

	/// <summary>Puts the object and all below it on the layer; nothing for no object.</summary>
	public static void SetLayerRecursively(UnityEngine.GameObject _go, int _layer)
	{
		if (_go == null)
		{
			return;
		}
		_go.layer = _layer;
		foreach (UnityEngine.Transform child in _go.transform)
		{
			SetLayerRecursively(child.gameObject, _layer);
		}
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

	public static float FastMax(float _a, float _b)
	{
		return _a > _b ? _a : _b;
	}

	/// <summary>The game's temporary folder (made if missing): Temp under the player's files.</summary>
	public static string GetApplicationTempPath()
	{
		return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Temp")).FullName;
	}

	public static bool IsNullOrEmpty(ICollection _c)
	{
		return _c == null || _c.Count == 0;
	}

	public static bool IsNullOrEmpty(string _s)
	{
		return string.IsNullOrEmpty(_s);
	}

	public static int FastMin(int _a, int _b)
	{
		return _a < _b ? _a : _b;
	}

	public static float FastClamp(float _v, float _min, float _max)
	{
		return _v < _min ? _min : _v > _max ? _max : _v;
	}

	/// <summary>A string's hash, the same in every run (the runtime's own string hash is drawn anew in each process).</summary>
	public static int GetStableHashCode(string _s)
	{
		int hash = 0;
		foreach (char c in _s)
		{
			hash = hash * 31 + c;
		}
		return hash;
	}

	/// <summary>A random generator seeded by a position and a seed, the same each time for them.</summary>
	public static System.Random RandomFromSeedOnPos(int _x, int _z, int _seed)
	{
		return new System.Random(_seed ^ (_x * 73856093) ^ (_z * 19349663));
	}

	/// <summary>The direction a face looks to.</summary>
	public static Vector3 BlockFaceToVector(BlockFace _face)
	{
		switch (_face)
		{
			case BlockFace.Top: return Vector3.up;
			case BlockFace.Bottom: return -Vector3.up;
			case BlockFace.North: return Vector3.forward;
			case BlockFace.South: return -Vector3.forward;
			case BlockFace.East: return Vector3.right;
			default: return -Vector3.right;
		}
	}
}
