using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The world's biome data that the decorator reads: the points-of-interest map's colours, each
/// with its block, decals and blocks on top (Data/Config/poimap.xml).
/// </summary>
public class WorldBiomes
{
	private readonly Dictionary<uint, PoiMapElement> poiByColor = new Dictionary<uint, PoiMapElement>();

	public WorldBiomes()
	{
		foreach (XElement e in XDocument.Load(Path.Combine(Application.dataPath, "Data", "Config", "poimap.xml")).Root.Elements("poi"))
		{
			PoiMapElement poi = new PoiMapElement { m_BlockValue = Block.GetBlockValue((string)e.Attribute("block")), m_sBlockName = (string)e.Attribute("block") };
			foreach (XElement d in e.Elements("decal"))
			{
				poi.decals.Add(new PoiMapDecal { face = Enum.Parse<BlockFace>((string)d.Attribute("face")), textureIndex = (int)d.Attribute("texture"), prob = (float)d.Attribute("prob") });
			}
			foreach (XElement b in e.Elements("blockontop"))
			{
				poi.blocksOnTop.Add(new PoiMapBlock { blockValue = Block.GetBlockValue((string)b.Attribute("block")), prob = (float)b.Attribute("prob") });
			}
			poiByColor[Convert.ToUInt32((string)e.Attribute("color"), 16)] = poi;
		}
	}

	/// <summary>The element of a map colour (0xRRGGBB), or null.</summary>
	public PoiMapElement getPoiForColor(uint _color)
	{
		return poiByColor.TryGetValue(_color, out PoiMapElement poi) ? poi : null;
	}
}
