/// <summary>A prefab a biome scatters, with its chance a column.</summary>
public class BiomePrefabDecoration
{
	public string m_sPrefabName;

	public float m_Prob;
}
