/// <summary>A biome: its id and name.</summary>
public class BiomeDefinition
{
	public byte m_Id;

	public string m_sBiomeName;
}
