/// <summary>A 16 by 16 column of the world at chunk position X, Z.</summary>
public class Chunk
{
	public int X;

	public int Z;

	public Vector3i GetWorldPos()
	{
		return new Vector3i(X * 16, 0, Z * 16);
	}
}
