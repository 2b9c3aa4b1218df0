using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>A kind of block, by type id: its name, shape and material, read from Data/Config/blocks.xml.</summary>
public class Block
{
	public static Block[] list = new Block[256];

	private static readonly Dictionary<string, int> idsByName = new Dictionary<string, int>();

	public BlockShape shape = new BlockShape();

	public BlockMaterial blockMaterial = new BlockMaterial();

	private string blockName;

	static Block()
	{
		XmlDocument doc = new XmlDocument();
		doc.Load(Path.Combine(Application.dataPath, "Data", "Config", "blocks.xml"));
		foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("block"))
		{
			int id = int.Parse(e.GetAttribute("id"));
			Block block = new Block { blockName = e.GetAttribute("name") };
			block.shape.terrain = e.GetAttribute("shape") == "terrain";
			block.blockMaterial.IsLiquid = e.GetAttribute("material") == "liquid";
			list[id] = block;
			idsByName[block.blockName] = id;
		}
	}

	/// <summary>The value of the block named _name (air if no block has that name).</summary>
	public static BlockValue GetBlockValue(string _name)
	{
		return idsByName.TryGetValue(_name, out int id) ? new BlockValue((uint)id) : BlockValue.Air;
	}

	public string GetBlockName()
	{
		return blockName;
	}
}
