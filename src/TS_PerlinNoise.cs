using LibNoise;

/// <summary>Seeded Perlin noise of a set number of octaves, about -1..1.</summary>
public class TS_PerlinNoise
{
	private readonly FastNoise noiseModule;

	private float amplitudeSum = 1f;

	public TS_PerlinNoise(int _seed)
	{
		noiseModule = new FastNoise(_seed);
	}

	/// <summary>Sets how many octaves are summed (each half the amplitude of the one before).</summary>
	public void setOctaves(int _octaves)
	{
		noiseModule.OctaveCount = _octaves;
		amplitudeSum = 2f - 1f / (1 << (_octaves - 1));
	}

	/// <summary>The noise at a point, scaled back into about -1..1.</summary>
	public float noise(float _x, float _y, float _z)
	{
		return (float)noiseModule.GetValue(_x, _y, _z) / amplitudeSum;
	}
}
