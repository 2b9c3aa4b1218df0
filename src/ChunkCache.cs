using System.Collections.Generic;

/// <summary>The world's chunks made so far, by chunk position.</summary>
public class ChunkCache
{
	private readonly Dictionary<Vector2i, Chunk> chunks = new Dictionary<Vector2i, Chunk>();

	/// <summary>The chunk at the chunk position, or null if it was not made.</summary>
	public Chunk GetChunkSync(int _x, int _z)
	{
		return chunks.TryGetValue(new Vector2i(_x, _z), out Chunk chunk) ? chunk : null;
	}

	public void AddChunkSync(Chunk _chunk)
	{
		chunks[new Vector2i(_chunk.X, _chunk.Z)] = _chunk;
	}

	/// <summary>Fills the terrain block at a world position full, so the ground meets what stands on it.</summary>
	public void SnapTerrainToPositionAroundLocal(Vector3i _worldPos)
	{
		Chunk chunk = GetChunkSync(_worldPos.x >> 4, _worldPos.z >> 4);
		if (chunk != null && _worldPos.y >= 0 && Block.list[chunk.GetBlock(World.toBlockXZ(_worldPos.x), _worldPos.y, World.toBlockXZ(_worldPos.z)).type].shape.IsTerrain())
		{
			chunk.SetDensity(World.toBlockXZ(_worldPos.x), _worldPos.y, World.toBlockXZ(_worldPos.z), MarchingCubes.DensityTerrain);
		}
	}
}
