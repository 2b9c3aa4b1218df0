using UnityEngine;

/// <summary>
/// A terrain generator that fills chunks from the biomes at each column: heights, densities,
/// normals and the ground's layers and resources.
/// </summary>
public abstract class TerrainGeneratorWithBiomeResource
{
	/// <summary>Readies the generator for a world, its biomes and seed.</summary>
	public virtual void Init(World _world, IBiomeProvider _biomeProvider, int _seed)
	{
	}

	public abstract byte GetTerrainHeightAt(int _x, int _z, BiomeDefinition _bd, float _biomeIntensity);

	public abstract sbyte GetDensityAt(int _x, int _y, int _z, BiomeDefinition _bd, float _biomeIntensity);

	public abstract Vector3 GetTerrainNormalAt(int _x, int _z, BiomeDefinition _bd, float _biomeIntensity);

	protected abstract bool isTerrainAt(int _x, int _y, int _z);

	protected abstract void fillDensityInBlock(Chunk _chunk, int _x, int _y, int _z, BlockValue _blockValue);

	/// <summary>Fills the chunk's columns: biome, heights, blocks and densities.</summary>
	public abstract void GenerateTerrain(World _world, Chunk _chunk, System.Random _random);
}
