/// <summary>A block as stored in the world: its type.</summary>
public struct BlockValue
{
	public static readonly BlockValue Air = new BlockValue(0u);

	public int type;

	public BlockValue(uint _rawData)
	{
		type = (int)_rawData;
	}
}
