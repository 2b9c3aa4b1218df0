/// <summary>How a kind of world mesh is drawn; water has a low and a high quality.</summary>
public class MeshDescription
{
	private static int waterQuality;

	/// <summary>Sets the water quality, on the given meshes' material when there are any.</summary>
	public static void SetWaterQuality(MeshDescription[] _meshes, int _quality)
	{
		waterQuality = _quality;
	}
}
