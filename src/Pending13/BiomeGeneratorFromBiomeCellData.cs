/// <summary>
/// The smallest version until issue 13 joins BiomeGeneratorFromBiomeCellData (then this folder
/// goes): a biome provider's height at a point (issue 13 computes it).
/// </summary>
public class BiomeGeneratorFromBiomeCellData
{
	public float GetFullHeightAt(float _x, float _z)
	{
		throw new System.NotImplementedException("the biome heights come with issue 13");
	}
}
