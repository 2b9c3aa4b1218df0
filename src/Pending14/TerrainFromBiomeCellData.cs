/// <summary>
/// The smallest version until issue 14 joins TerrainFromBiomeCellData.cs (then this folder goes):
/// the height of the terrain's zero level.
/// </summary>
public class TerrainFromBiomeCellData
{
	public static float BaseHeight = 32;
}
