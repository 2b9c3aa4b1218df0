/// <summary>A block a biome places, with its chance: a layer's block, one of its resources or a decoration.</summary>
public class BiomeBlockDecoration
{
	/// <summary>Where a resource forms: anywhere, only in cells with caves, or both.</summary>
	public enum ResourceGeneration
	{
		Normal,
		CavesOnly,
		Both
	}

	public BlockValue m_BlockValue;

	public float m_Prob;

	public int randomRotateMax;

	public ResourceGeneration m_resourceGeneration;
}
