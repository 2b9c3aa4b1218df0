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
}
