/// <summary>A biome's terrain module: a height value in [0, 1] per point, seeded once.</summary>
public abstract class TGMAbstract
{
	public bool IsSeedSet;

	/// <summary>Seeds the module's noise.</summary>
	public virtual void SetSeed(int _seed)
	{
		IsSeedSet = true;
	}

	/// <summary>The height value at a point for the biome's intensity there.</summary>
	public abstract float GetValue(float _x, float _z, float _biomeIntensity);
}
