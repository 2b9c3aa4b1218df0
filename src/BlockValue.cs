/// <summary>A block in the world: its type, an index into Block.list.</summary>
public struct BlockValue
{
	public int type;
}
