/*
 * Wraps a FastNoise module at frequency 0.1 as a terrain value source. SetSeed builds it,
 * rebuilding only when the seed changes, and GetValue samples it at height 0 on the x-z plane,
 * clamped to 0..1.
 */
using LibNoise;
using UnityEngine;

public class NoiseMap : TGMAbstract
{
	public NoiseMap()
	{
	}
	
	public override void SetSeed(int _seed)
	{
		// Negative seeds are folded to their absolute value, so -5 and 5 give the same noise.
		if (_seed < 0)
		{
			_seed = Mathf.Abs(_seed);
		}
		// GetValue reads mod, so SetSeed must run before any sampling.
		if (this.seed != _seed || mod == null)
		{
			this.seed = _seed;
			int seed = Mathf.Abs(this.seed);
		
			LibNoise.FastNoise noise = new LibNoise.FastNoise(seed);
			noise.Frequency = 0.1f;
			this.mod = noise;
		}
		this.IsSeedSet = true;
	}

	public float GetValue(float _x, float _z)
	{
		return this.GetValue(_x, _z, 0f);
	}

	public override float GetValue(float _x, float _z, float _biomeIntensity)
	{
		float result = (float)this.mod.GetValue((double)_x, 0.0, (double)_z);
		result = Mathf.Clamp(result, 0f, 1f);
        return result;
	}

    private int seed;
    private LibNoise.IModule mod;
}
