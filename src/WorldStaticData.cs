using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Reads the game's data from Data/Config at start: blocks.xml (their items first), items.xml and
/// recipes.xml; and player.xml for a new world's local player.
/// </summary>
public static class WorldStaticData
{
	public static void Init()
	{
		List<ItemClass> items = new List<ItemClass>();
		List<Block> blocks = new List<Block>();
		foreach (XElement e in Load("blocks.xml").Elements("block"))
		{
			blocks.Add(new Block { Name = (string)e.Attribute("name"), Weight = (int?)e.Attribute("Weight") ?? 0 });
			ReadBlockData(blocks[blocks.Count - 1], e);
			items.Add(new ItemClass { Id = items.Count, Name = blocks[blocks.Count - 1].Name });
		}
		foreach (XElement e in Load("items.xml").Elements("item"))
		{
			items.Add(ReadItem(e, items.Count));
		}
		Block.list = blocks.ToArray();
		ItemClass.list = items.ToArray();
		CraftingManager.ClearAllRecipes();
		foreach (XElement e in Load("recipes.xml").Elements("recipe"))
		{
			Recipe recipe = new Recipe
			{
				itemValueType = ItemClass.GetItem((string)e.Attribute("name")).type,
				count = (int?)e.Attribute("count") ?? 1,
				craftingTime = (float?)e.Attribute("craftingTime") ?? 0f,
				craftExpGain = (int?)e.Attribute("craftExpGain") ?? 0,
				unlockExpGain = (int?)e.Attribute("unlockExpGain") ?? 0,
				wildcardForgeCategory = (bool?)e.Attribute("wildcardForgeCategory") ?? false,
				scrapable = (bool?)e.Attribute("scrapable") ?? false,
			};
			foreach (XElement i in e.Elements("ingredient"))
			{
				recipe.AddIngredient(ItemClass.GetItem((string)i.Attribute("name")), (int?)i.Attribute("count") ?? 1);
			}
			CraftingManager.AddRecipe(recipe);
		}
	}

	/// <summary>A block's world data: shape (terrain), material (liquid, plant), fertile, slopes, terrainDecoration, bigRadius, smallRadius, omitSnapUp.</summary>
	private static void ReadBlockData(Block _block, XElement _e)
	{
		_block.shape.terrain = (string)_e.Attribute("shape") == "terrain";
		_block.blockMaterial.IsLiquid = (string)_e.Attribute("material") == "liquid";
		_block.blockMaterial.IsPlant = (string)_e.Attribute("material") == "plant";
		_block.blockMaterial.FertileLevel = (int?)_e.Attribute("fertile") ?? 0;
		_block.CanDecorateOnSlopes = (bool?)_e.Attribute("slopes") ?? false;
		_block.IsTerrainDecoration = (bool?)_e.Attribute("terrainDecoration") ?? false;
		_block.BigDecorationRadius = (int?)_e.Attribute("bigRadius") ?? 0;
		_block.SmallDecorationRadius = (int?)_e.Attribute("smallRadius") ?? 0;
		_block.shape.IsOmitTerrainSnappingUp = (bool?)_e.Attribute("omitSnapUp") ?? false;
	}

	private static ItemClass ReadItem(XElement _e, int _id)
	{
		ItemClass item = new ItemClass
		{
			Id = _id,
			Name = (string)_e.Attribute("name"),
			Stacknumber = new DataItem<int>((int?)_e.Attribute("Stacknumber") ?? 1),
			Weight = (int?)_e.Attribute("Weight") ?? 0,
			HasQuality = (bool?)_e.Attribute("HasQuality") ?? false,
			HasParts = (bool?)_e.Attribute("HasParts") ?? false,
			Part = (int?)_e.Attribute("Part") ?? -1,
			CraftingSkillExp = (int?)_e.Attribute("CraftingSkillExp") ?? 0,
			MaxUseTimes = (int?)_e.Attribute("DegradationMax") ?? 0,
		};
		item.MadeOfMaterial.ForgeCategory = (string)_e.Attribute("ForgeCategory");
		if (_e.Attribute("RepairTools") != null)
		{
			item.RepairTools = System.Array.ConvertAll(((string)_e.Attribute("RepairTools")).Split(','), s => new DataItem<string>(s));
		}
		if (_e.Attribute("RepairAmount") != null)
		{
			item.RepairAmount = new DataItem<int>((int)_e.Attribute("RepairAmount"));
			item.RepairTime = new DataItem<float>((float)_e.Attribute("RepairTime"));
		}
		XElement ranged = _e.Element("ranged");
		if (ranged != null)
		{
			item.Actions = new ItemAction[]
			{
				new ItemActionRanged { MagazineItemNames = ((string)ranged.Attribute("MagazineItemNames")).Split(','), BulletsPerMagazine = (int)ranged.Attribute("BulletsPerMagazine") }
			};
		}
		return item;
	}

	/// <summary>Gives a new world's local player its level, skills, bag and toolbelt, as player.xml says.</summary>
	public static void LoadPlayer(EntityPlayer _player)
	{
		XElement e = Load("player.xml");
		_player.entityId = _player.belongsPlayerId = (int)e.Attribute("entityId");
		_player.Level = (int)e.Attribute("level");
		foreach (XElement s in e.Elements("skill"))
		{
			_player.Skills.list.Add(new Skill
			{
				Name = (string)s.Attribute("name"),
				Level = (int)s.Attribute("level"),
				Experience = (int)s.Attribute("exp"),
				ExpToNextLevel = (int)s.Attribute("expToNextLevel"),
				Items = ((string)s.Attribute("items")).Split(','),
			});
		}
		_player.bag = ReadSlots(e.Element("bag"));
		_player.inventory = ReadSlots(e.Element("toolbelt"));
	}

	private static Inventory ReadSlots(XElement _e)
	{
		Inventory inventory = new Inventory((int)_e.Attribute("slots"));
		int slot = 0;
		foreach (XElement i in _e.Elements("item"))
		{
			ItemValue itemValue = ItemClass.GetItem((string)i.Attribute("name"));
			itemValue.UseTimes = (int?)i.Attribute("UseTimes") ?? 0;
			inventory.SetItem(slot++, itemValue, (int?)i.Attribute("count") ?? 1);
		}
		return inventory;
	}

	private static XElement Load(string _file)
	{
		return XElement.Load(Path.Combine(Application.dataPath, "Data", "Config", _file));
	}
}
