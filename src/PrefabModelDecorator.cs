/// <summary>A prefab a biome places as decoration, how many more times it may be placed, and its turn.</summary>
public class PrefabModelDecorator
{
	public Prefab prefab;

	public int iPlaceCount;

	public PrefabModelDecorator(Prefab _prefab, int _placeCount)
	{
		prefab = _prefab;
		iPlaceCount = _placeCount;
	}

	public Vector3i GetSize()
	{
		return prefab.size;
	}

	/// <summary>Takes a copy of the prefab to turn, so the shared one keeps its facing.</summary>
	public void PrepareRotate()
	{
		prefab = prefab.Clone();
	}

	public void RotateY()
	{
		prefab.RotateY(false);
	}

	/// <summary>Copies the prefab, with its lowest corner at the world position, into the chunk.</summary>
	public void CopyIntoWorldLocal(World _world, Chunk _chunk, Vector3i _worldPos)
	{
		prefab.CopyBlocksIntoChunk(_world, _chunk, _worldPos, null, false);
	}
}
