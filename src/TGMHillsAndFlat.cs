/// <summary>A terrain module of rolling hills between flat ground: the lower half of its noise is flat.</summary>
public class TGMHillsAndFlat : TGMAbstract
{
	private readonly TS_PerlinNoise noise = new TS_PerlinNoise(0);

	public TGMHillsAndFlat()
	{
		noise.setOctaves(3);
	}

	public override float GetValue(float _x, float _z, float _biomeIntensity)
	{
		float v = (noise.noise(_x * 0.01f, 0f, _z * 0.01f) + 1f) / 2f;
		return v < 0.5f ? 0f : (v - 0.5f) * 2f;
	}
}
