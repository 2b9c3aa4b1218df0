/// <summary>
/// The smallest version until TerrainFromBiomeCellData.cs joins with issue 13's cells (then this
/// folder goes): the height of the terrain's zero level.
/// </summary>
public class TerrainFromBiomeCellData
{
	public static float BaseHeight = 32;
}
