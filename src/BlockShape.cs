/// <summary>A block's shape: terrain (meshed from densities) or a model.</summary>
public class BlockShape
{
	public bool terrain;

	public bool IsTerrain()
	{
		return terrain;
	}
}
