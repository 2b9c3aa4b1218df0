using System.Collections.Generic;

/// <summary>
/// A layer of a biome's ground, from the top down: its block and depth (-1: all that the other
/// layers leave), and its resources in tiers, each tier with the running sums of its chances.
/// </summary>
public class BiomeLayer
{
	public int m_Depth;

	public int m_FillUpTo;

	public BiomeBlockDecoration m_Block;

	public float[] MaxResourceProb;

	public List<BiomeBlockDecoration>[] m_Resources;

	public List<float>[] SumResourceProbs;
}
