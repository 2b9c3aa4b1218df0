/*
 * Integer block coordinates with arithmetic, value equality and conversion to and from Unity's
 * float vectors.
 */
using UnityEngine;

/// <summary>A block position in the world (x, y, z).</summary>
public struct Vector3i
{
	public static readonly Vector3i up = new Vector3i(0, 1, 0);

	public int x;

	public int y;

	public int z;

	public Vector3i(int _x, int _y, int _z)
	{
		x = _x;
		y = _y;
		z = _z;
	}

	/// <summary>
	/// Flooring instead of truncating sends (-0.5, 2.7, 3.0) to (-1, 2, 3), so negative points land
	/// in the block that contains them.
	/// </summary>
	public Vector3i(Vector3 _v)
	{
		x = Mathf.FloorToInt(_v.x);
		y = Mathf.FloorToInt(_v.y);
		z = Mathf.FloorToInt(_v.z);
	}

	public Vector3 ToVector3() => new Vector3(x, y, z);

	public static Vector3i operator +(Vector3i a, Vector3i b) => new Vector3i(a.x + b.x, a.y + b.y, a.z + b.z);

	public static Vector3i operator -(Vector3i a, Vector3i b) => new Vector3i(a.x - b.x, a.y - b.y, a.z - b.z);

	public static bool operator ==(Vector3i a, Vector3i b) => a.x == b.x && a.y == b.y && a.z == b.z;

	public static bool operator !=(Vector3i a, Vector3i b) => !(a == b);

	public override bool Equals(object obj) => obj is Vector3i v && v == this;

	/// <summary>
	/// The hash mixes all three axes, so equal positions hash alike and work as dictionary keys, as
	/// World does.
	/// </summary>
	public override int GetHashCode() => (x * 8976890 + y * 981131) ^ z * 17;

	public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
}
