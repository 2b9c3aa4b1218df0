/// <summary>What an item is made of: the metal it melts to in a forge (its forge category), if any.</summary>
public class MaterialBlock
{
	public string ForgeCategory;
}
