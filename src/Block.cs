/// <summary>A kind of block, with its data; block types are the first item types.</summary>
public class Block
{
	public static Block[] list = new Block[0];

	public string Name;

	public int Weight;

	public BlockShape shape = new BlockShape();

	public MaterialBlock blockMaterial = new MaterialBlock();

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

	public string GetBlockName()
	{
		return Name;
	}
}
