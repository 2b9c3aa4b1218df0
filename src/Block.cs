/// <summary>A kind of block, with its data; block types are the first item types.</summary>
public class Block
{
	public static Block[] list = new Block[0];

	public string Name;

	public int Weight;

	public bool bUserHidden;

	/// <summary>The first item type that is no block.</summary>
	public static int ItemsStartHere => list.Length;

	/// <summary>What the block does when the player activates it ("Forge", "Campfire"); null for nothing.</summary>
	public string Class;

	public BlockShape shape = new BlockShape();

	public MaterialBlock blockMaterial = new MaterialBlock();

	public bool CanDecorateOnSlopes;

	public bool IsTerrainDecoration;

	public int BigDecorationRadius;

	public int SmallDecorationRadius;

	public static BlockValue GetBlockValue(string _name)
	{
		return new BlockValue { type = System.Array.FindIndex(list, b => b.Name == _name) };
	}

	public string GetLocalizedBlockName()
	{
		return Localization.Get(Name);
	}

	public int GetWeight()
	{
		return Weight;
	}

	/// <summary>The block as it is placed in the world (as given: no block here changes on placing).</summary>
	public BlockValue OnBlockPlaced(World _world, int _clrIdx, Vector3i _blockPos, BlockValue _blockValue, System.Random _random)
	{
		return _blockValue;
	}

	public string GetBlockName()
	{
		return Name;
	}
}
