/// <summary>What an item or block is made of: the metal it melts to in a forge (its forge category), if any; whether it is a liquid or a plant, and how fertile it is.</summary>
public class MaterialBlock
{
	public string ForgeCategory;

	public bool IsLiquid;

	public bool IsPlant;

	public int FertileLevel;
}
