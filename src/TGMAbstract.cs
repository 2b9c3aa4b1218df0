using UnityEngine;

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

	/// <summary>The up-facing normal of the height values around a point.</summary>
	public Vector3 GetNormal(float _x, float _z, float _biomeIntensity)
	{
		float dx = GetValue(_x - 1f, _z, _biomeIntensity) - GetValue(_x + 1f, _z, _biomeIntensity);
		float dz = GetValue(_x, _z - 1f, _biomeIntensity) - GetValue(_x, _z + 1f, _biomeIntensity);
		return new Vector3(dx, 2f, dz).normalized;
	}
}
