/// <summary>A block in the world: its type, an index into Block.list, its rotation and a decal on one face.</summary>
public struct BlockValue
{
	public static readonly BlockValue Air = new BlockValue(0u);

	public int type;

	public byte rotation;

	public bool hasdecal;

	public BlockFace decalface;

	public byte decaltex;

	public BlockValue(uint _rawData)
	{
		type = (int)_rawData;
	}
}
