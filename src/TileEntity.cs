/// <summary>A block's own data in the world (a forge, a loot container...).</summary>
public class TileEntity
{
}
