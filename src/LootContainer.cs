using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

/// <summary>A kind of loot container, read from Data/Config/loot.xml: its name, grid size, close sound and the items it holds; lootPlaceholderMap turns a placeholder block into a container.</summary>
public class LootContainer
{
	public static LootContainer[] lootList = new LootContainer[0];

	public static LootPlaceholderMap lootPlaceholderMap = new LootPlaceholderMap();

	public string Name;

	public Vector2i size;

	public string soundClose;

	public List<ItemStack> items = new List<ItemStack>();

	public static void LoadLootContainers()
	{
		List<LootContainer> list = new List<LootContainer>();
		foreach (XElement element in XDocument.Load(Path.Combine(Application.dataPath, "Data", "Config", "loot.xml")).Root.Elements("lootcontainer"))
		{
			string[] size = element.Attribute("size").Value.Split(',');
			LootContainer container = new LootContainer
			{
				Name = element.Attribute("name").Value,
				size = new Vector2i(int.Parse(size[0]), int.Parse(size[1])),
				soundClose = (string)element.Attribute("sound_close"),
			};
			foreach (XElement item in element.Elements("item"))
			{
				container.items.Add(new ItemStack(ItemClass.GetItem(item.Attribute("name").Value), int.Parse(item.Attribute("count").Value)));
			}
			list.Add(container);
		}
		lootList = list.ToArray();
	}
}
