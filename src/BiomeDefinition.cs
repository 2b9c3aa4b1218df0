using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>A biome: its id and name.</summary>
public class BiomeDefinition
{
	public byte m_Id;

	public string m_sBiomeName;

	public List<BiomeLayer> m_Layers = new List<BiomeLayer>();

	public List<BiomeDefinition> subbiomes = new List<BiomeDefinition>();

	/// <summary>The layers' depths summed, the rest layer's -1 among them: the rest layer is the terrain height less this, so the layers reach y 0.</summary>
	public int TotalLayerDepth;

	/// <summary>The biome's own terrain module, seeded with the world seed by the game's world generator; null where it has none.</summary>
	public TGMAbstract m_Terrain;

	public List<BiomePrefabDecoration> m_DecoPrefabs = new List<BiomePrefabDecoration>();

	public List<BiomeBlockDecoration> m_DecoBlocks = new List<BiomeBlockDecoration>();

	/// <summary>
	/// Reads the biome's terrain module (its terrain attribute names the class, where it has its
	/// own), ground and decoration from its element: each &lt;layer depth block&gt; from
	/// the top down, with its &lt;resource block prob [tier] [caves]&gt; entries, then the
	/// &lt;decoration block prob [rotate]&gt; and &lt;prefab name prob&gt; entries.
	/// </summary>
	public void ReadLayers(XmlElement _biome)
	{
		if (_biome.HasAttribute("terrain"))
		{
			m_Terrain = (TGMAbstract)System.Activator.CreateInstance(typeof(TGMAbstract).Assembly.GetType(_biome.GetAttribute("terrain"), true));
		}
		foreach (XmlElement e in _biome.GetElementsByTagName("decoration"))
		{
			m_DecoBlocks.Add(new BiomeBlockDecoration
			{
				m_BlockValue = Block.GetBlockValue(e.GetAttribute("block")),
				m_Prob = float.Parse(e.GetAttribute("prob"), CultureInfo.InvariantCulture),
				randomRotateMax = e.HasAttribute("rotate") ? int.Parse(e.GetAttribute("rotate"), CultureInfo.InvariantCulture) : 0
			});
		}
		foreach (XmlElement e in _biome.GetElementsByTagName("prefab"))
		{
			m_DecoPrefabs.Add(new BiomePrefabDecoration { m_sPrefabName = e.GetAttribute("name"), m_Prob = float.Parse(e.GetAttribute("prob"), CultureInfo.InvariantCulture) });
		}
		foreach (XmlElement e in _biome.GetElementsByTagName("layer"))
		{
			BiomeLayer layer = new BiomeLayer
			{
				m_Depth = int.Parse(e.GetAttribute("depth"), CultureInfo.InvariantCulture),
				m_Block = new BiomeBlockDecoration { m_BlockValue = Block.GetBlockValue(e.GetAttribute("block")) },
				MaxResourceProb = new float[3],
				m_Resources = new[] { new List<BiomeBlockDecoration>(), new List<BiomeBlockDecoration>(), new List<BiomeBlockDecoration>() },
				SumResourceProbs = new[] { new List<float>(), new List<float>(), new List<float>() }
			};
			foreach (XmlElement r in e.GetElementsByTagName("resource"))
			{
				int tier = r.HasAttribute("tier") ? int.Parse(r.GetAttribute("tier"), CultureInfo.InvariantCulture) : 0;
				BiomeBlockDecoration resource = new BiomeBlockDecoration
				{
					m_BlockValue = Block.GetBlockValue(r.GetAttribute("block")),
					m_Prob = float.Parse(r.GetAttribute("prob"), CultureInfo.InvariantCulture),
					m_resourceGeneration = r.GetAttribute("caves") == "only" ? BiomeBlockDecoration.ResourceGeneration.CavesOnly : BiomeBlockDecoration.ResourceGeneration.Normal
				};
				layer.m_Resources[tier].Add(resource);
				layer.MaxResourceProb[tier] += resource.m_Prob;
				layer.SumResourceProbs[tier].Add(layer.MaxResourceProb[tier]);
			}
			m_Layers.Add(layer);
			TotalLayerDepth += layer.m_Depth;
		}
	}
}
