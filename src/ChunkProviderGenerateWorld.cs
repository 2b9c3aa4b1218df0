using System.Collections.Generic;

/// <summary>
/// Makes the world's chunks from the world generator's cells: a chunk's terrain and its normals
/// by the terrain generator, then, with the terrain of its +X, +Z and +XZ neighbours made, its decoration.
/// </summary>
public class ChunkProviderGenerateWorld
{
	private readonly World world;

	private readonly TerrainFromBiomeCellData terrainGenerator = new TerrainFromBiomeCellData();

	private readonly IBiomeProvider biomeProvider;

	private readonly IWorldDecorator decorator;

	private readonly HashSet<Vector2i> decorated = new HashSet<Vector2i>();

	public ChunkProviderGenerateWorld(World _world, RandomWorldGenerator _rwg)
	{
		world = _world;
		world.Seed = _rwg.Seed;
		biomeProvider = _rwg.biomeProvider;
		terrainGenerator.Init(_world, biomeProvider, _rwg.Seed);
		decorator = new WorldDecoratorFromBiomeCellData(_rwg.biomeProvider, new DynamicPrefabDecorator());
	}

	/// <summary>The chunk at the chunk position, its terrain made and decorated.</summary>
	public Chunk GetChunk(int _x, int _z)
	{
		Chunk chunk = getTerrain(_x, _z);
		if (decorated.Add(new Vector2i(_x, _z)))
		{
			decorator.DecorateChunkOverlapping(world, chunk, getTerrain(_x + 1, _z), getTerrain(_x, _z + 1), getTerrain(_x + 1, _z + 1), world.Seed);
		}
		return chunk;
	}

	private Chunk getTerrain(int _x, int _z)
	{
		Chunk chunk = world.ChunkCache.GetChunkSync(_x, _z);
		if (chunk == null)
		{
			chunk = new Chunk { X = _x, Z = _z };
			terrainGenerator.GenerateTerrain(world, chunk, Utils.RandomFromSeedOnPos(_x, _z, world.Seed));
			for (int i = 0; i < 256; i++)
			{
				int x = chunk.GetBlockWorldPosX(i % 16), z = chunk.GetBlockWorldPosZ(i / 16);
				BiomeDefinition biome = biomeProvider.GetBiomeAt(x, z, out float intensity);
				chunk.SetTerrainNormal(i % 16, i / 16, terrainGenerator.GetTerrainNormalAt(x, z, biome, intensity));
			}
			world.ChunkCache.AddChunkSync(chunk);
		}
		return chunk;
	}
}
