/// <summary>A point or size on an integer grid (x, y).</summary>
public struct Vector2i
{
	public int x;

	public int y;

	public Vector2i(int _x, int _y)
	{
		x = _x;
		y = _y;
	}

	public static Vector2i operator +(Vector2i a, Vector2i b) => new Vector2i(a.x + b.x, a.y + b.y);

	public static Vector2i operator -(Vector2i a, Vector2i b) => new Vector2i(a.x - b.x, a.y - b.y);

	public static bool operator ==(Vector2i a, Vector2i b) => a.x == b.x && a.y == b.y;

	public static bool operator !=(Vector2i a, Vector2i b) => !(a == b);

	/// <summary>
	/// Only a boxed Vector2i with the same coordinates is equal; any other type, or null, gives
	/// false.
	/// </summary>
	public override bool Equals(object obj) => obj is Vector2i v && v == this;

	/// <summary>
	/// Both coordinates go through fixed multipliers, so equal vectors always hash alike.
	/// </summary>
	public override int GetHashCode() => x * 8976890 + y * 981131;

	public override string ToString() => "(" + x + ", " + y + ")";
}
