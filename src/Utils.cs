using System;
using System.Globalization;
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

	public static int FastMax(int _a, int _b)
	{
		return _a > _b ? _a : _b;
	}

	public static int FastMin(int _a, int _b)
	{
		return _a < _b ? _a : _b;
	}

	public static float FastClamp(float _v, float _min, float _max)
	{
		return _v < _min ? _min : _v > _max ? _max : _v;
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
