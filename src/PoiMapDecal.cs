/// <summary>A decal a point of interest on the map may get: the face, the texture and its chance.</summary>
public class PoiMapDecal
{
	public BlockFace face;

	public int textureIndex;

	public float prob;
}
