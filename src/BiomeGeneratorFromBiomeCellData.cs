using UnityEngine;

/// <summary>
/// Terrain heights and biomes of the generated world: a smooth seeded height field (below 0 is
/// water), and each point takes the biome of the cell it lies in.
/// </summary>
public class BiomeGeneratorFromBiomeCellData : IBiomeProvider
{
	private int seed;

	/// <summary>The biomes with ground layers; the others (the cave floor and ceiling) are not on the surface.</summary>
	private BiomeDefinition[] surfaceBiomes;

	public BiomeGeneratorFromBiomeCellData(int _seed)
	{
		seed = _seed;
	}

	public float GetFullHeightAt(float _x, float _z)
	{
		return 24f + 30f * noise(_x / 600f, _z / 600f, 1) + 8f * noise(_x / 150f, _z / 150f, 2);
	}

	public BiomeDefinition GetBiomeAt(int _x, int _z, out float _height)
	{
		_height = GetFullHeightAt(_x, _z);
		Vector2i gridPos = RandomWorldGenerator.Instance.GetGridPosFromWorldPos(new Vector2(_x, _z));
		surfaceBiomes ??= RWG.RWGRules.Instance.Biomes.FindAll(b => b.m_Layers.Count > 0).ToArray();
		BiomeDefinition[] biomes = surfaceBiomes;
		return biomes[(int)((uint)hash(gridPos.x, gridPos.y, 3) % (uint)biomes.Length)];
	}

	/// <summary>The biome's sub-biome at a point: -1 for none (the biomes here have none), else one a 16-block patch.</summary>
	public int GetSubBiomeIdxAt(BiomeDefinition _bd, int _x, int _y, int _z, float _intensity)
	{
		return _bd.subbiomes.Count == 0 ? -1 : (int)((uint)hash(_x >> 4, _z >> 4, 4) % (uint)_bd.subbiomes.Count);
	}

	/// <summary>Value noise in -1..1: seeded random values at whole coordinates, smoothly blended between.</summary>
	private float noise(float _x, float _z, int _salt)
	{
		int ix = Mathf.FloorToInt(_x);
		int iz = Mathf.FloorToInt(_z);
		float fx = _x - ix;
		float fz = _z - iz;
		fx = fx * fx * (3f - 2f * fx);
		fz = fz * fz * (3f - 2f * fz);
		float a = value(ix, iz, _salt) + fx * (value(ix + 1, iz, _salt) - value(ix, iz, _salt));
		float b = value(ix, iz + 1, _salt) + fx * (value(ix + 1, iz + 1, _salt) - value(ix, iz + 1, _salt));
		return a + fz * (b - a);
	}

	private float value(int _x, int _z, int _salt)
	{
		return (hash(_x, _z, _salt) & 0xFFFF) / 32767.5f - 1f;
	}

	private int hash(int _x, int _z, int _salt)
	{
		int h = seed * 31 + _salt * 1013 + (_x * 73856093 ^ _z * 19349663);
		h = (h ^ (h >> 13)) * 1274126177;
		return h ^ (h >> 16);
	}
}
