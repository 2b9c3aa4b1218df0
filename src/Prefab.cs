/// <summary>A building or place to put in the world: its size, type, facing and where it may go.</summary>
public class Prefab
{
	public Vector3i size;

	public string prefabType;

	public int rotationToFaceNorth;

	/// <summary>The prefab's block: prefab files are not here, so a prefab is a box of one block.</summary>
	public BlockValue block;

	public int yOffset;

	public string StaticSpawnerClass;

	public Vector3i StaticSpawnerSize;

	public int StaticSpawnerTrigger;

	private string[] allowedTownships;

	private string[] allowedBiomes;

	private string[] disallowedBiomes;

	public Prefab(Vector3i _size, string _prefabType, int _rotationToFaceNorth, string[] _allowedTownships, string[] _allowedBiomes, string[] _disallowedBiomes)
	{
		size = _size;
		prefabType = _prefabType;
		rotationToFaceNorth = _rotationToFaceNorth;
		allowedTownships = _allowedTownships;
		allowedBiomes = _allowedBiomes;
		disallowedBiomes = _disallowedBiomes;
	}

	/// <summary>A quarter turn about the vertical axis: the footprint's x and z swap.</summary>
	public void RotateY(bool _bLeft)
	{
		size = new Vector3i(size.z, size.y, size.x);
	}

	public Prefab Clone()
	{
		return (Prefab)MemberwiseClone();
	}

	public string[] GetAllowedTownships()
	{
		return allowedTownships;
	}

	public string[] GetAllowedBiomes()
	{
		return allowedBiomes;
	}

	public string[] GetDisallowedBiomes()
	{
		return disallowedBiomes;
	}

	/// <summary>Writes the prefab's blocks, with its lowest corner at the world position, into the part of it inside the chunk.</summary>
	public void CopyBlocksIntoChunk(World _world, Chunk _chunk, Vector3i _worldPos, System.Random _random, bool _bOverwrite)
	{
		for (int x = 0; x < size.x; x++)
		{
			for (int z = 0; z < size.z; z++)
			{
				Vector3i local = _worldPos - _chunk.GetWorldPos() + new Vector3i(x, 0, z);
				if (local.x < 0 || local.x > 15 || local.z < 0 || local.z > 15)
				{
					continue;
				}
				for (int y = 0; y < size.y && local.y + y < 256; y++)
				{
					if (_bOverwrite || _chunk.GetBlock(local.x, local.y + y, local.z).type == 0)
					{
						_chunk.SetBlock(_world, local.x, local.y + y, local.z, block);
					}
				}
			}
		}
	}

	/// <summary>Snaps the terrain up to the prefab's footprint, standing at the world position.</summary>
	public void SnapTerrainToArea(ChunkCache _chunkCache, Vector3i _worldPos)
	{
		for (int x = 0; x < size.x; x++)
		{
			for (int z = 0; z < size.z; z++)
			{
				_chunkCache.SnapTerrainToPositionAroundLocal(_worldPos + new Vector3i(x, -1, z));
			}
		}
	}
}
