/// <summary>A loot container in the world: its grid size and items, its loot-list entry, and whether a player is using it.</summary>
public class TileEntityLootContainer : TileEntity
{
	public int lootListIndex;

	public int entityId = -1;

	public Vector3i localChunkPos;

	public bool bUserAccessing;

	public bool bModified;

	private Vector2i containerSize;

	private ItemStack[] items;

	public TileEntityLootContainer(int _lootListIndex, Vector2i _containerSize, ItemStack[] _items)
	{
		lootListIndex = _lootListIndex;
		containerSize = _containerSize;
		items = _items;
	}

	public Vector2i GetContainerSize()
	{
		return containerSize;
	}

	public ItemStack[] GetItems()
	{
		return items;
	}

	public void SetUserAccessing(bool _bUserAccessing)
	{
		bUserAccessing = _bUserAccessing;
	}

	/// <summary>Marks the container to be saved with its chunk.</summary>
	public void SetModified()
	{
		bModified = true;
	}

	public Vector3i ToWorldPos()
	{
		return localChunkPos;
	}

	/// <summary>The cluster the container's chunk belongs to; this world has one.</summary>
	public int GetClrIdx()
	{
		return 0;
	}
}
