/// <summary>What a block is made of.</summary>
public class BlockMaterial
{
	public bool IsLiquid;
}
