/// <summary>A block in the world: its type, an index into Block.list.</summary>
public struct BlockValue
{
	public static readonly BlockValue Air = new BlockValue(0u);

	public int type;

	public BlockValue(uint _rawData)
	{
		type = (int)_rawData;
	}
}
