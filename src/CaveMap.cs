/// <summary>The 3D field that carves caves: a block inside a cave's sphere is hollow where the value passes Threshold.</summary>
public class CaveMap
{
	public static float Threshold = 0.55f;

	private readonly TS_PerlinNoise noise;

	public CaveMap(int _seed)
	{
		noise = new TS_PerlinNoise(_seed);
		noise.setOctaves(2);
	}

	/// <summary>The field at a block, in about 0..1.</summary>
	public float GetValue(int _x, int _y, int _z)
	{
		return (noise.noise(_x * 0.07f, _y * 0.12f, _z * 0.07f) + 1f) / 2f;
	}
}
