/// <summary>A block's shape: terrain (meshed from densities) or a model, which may keep the terrain under it from snapping up to it.</summary>
public class BlockShape
{
	public bool terrain;

	public bool IsOmitTerrainSnappingUp;

	public bool IsTerrain()
	{
		return terrain;
	}
}
