/*
 * Fills the game's static tables from the Data/Config XML files. Init reads blocks and gives each
 * one an item, then adds the items of items.xml and publishes both lists. It then loads the loot
 * containers, links each mould to its target item in a second pass over items.xml, and fills the
 * recipe list. LoadPlayer and LoadBlocks set up a new world from player.xml and world.xml. In
 * Init, mould targets and recipes resolve names through ItemClass.GetItem only after
 * ItemClass.list has been set.
 */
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
			blocks.Add(new Block { Name = (string)e.Attribute("name"), Weight = (int?)e.Attribute("Weight") ?? 0, bUserHidden = (bool?)e.Attribute("UserHidden") ?? false, Class = (string)e.Attribute("class") });
			ReadBlockData(blocks[blocks.Count - 1], e);
			// A block's item takes its index in the items list; blocks and items grow together
			// here, so block n gets item id n.
			items.Add(new ItemClass { Id = items.Count, Name = blocks[blocks.Count - 1].Name, UserHidden = new DataItem<bool>(blocks[blocks.Count - 1].bUserHidden) });
		}
		foreach (XElement e in Load("items.xml").Elements("item"))
		{
			// Item ids continue after the block items: with 40 blocks, the first entry of
			// items.xml gets id 40.
			items.Add(ReadItem(e, items.Count));
		}
		Block.list = blocks.ToArray();
		ItemClass.list = items.ToArray();
		LootContainer.LoadLootContainers();
		// This pass runs after ItemClass.list is published, so a mould and its target resolve
		// whichever of the two comes first in the file.
		foreach (XElement e in Load("items.xml").Elements("item"))
		{
			if (e.Attribute("MoldTarget") != null)
			{
				ItemClass.GetForId(ItemClass.GetItem((string)e.Attribute("name")).type).MoldTarget = ItemClass.GetForId(ItemClass.GetItem((string)e.Attribute("MoldTarget")).type);
			}
		}
		CraftingManager.ClearAllRecipes();
		foreach (XElement e in Load("recipes.xml").Elements("recipe"))
		{
			// Missing attributes take defaults: count 1, zero crafting time and experience, not
			// scrapable, and an empty crafting area.
			Recipe recipe = new Recipe
			{
				itemValueType = ItemClass.GetItem((string)e.Attribute("name")).type,
				count = (int?)e.Attribute("count") ?? 1,
				craftingTime = (float?)e.Attribute("craftingTime") ?? 0f,
				craftExpGain = (int?)e.Attribute("craftExpGain") ?? 0,
				unlockExpGain = (int?)e.Attribute("unlockExpGain") ?? 0,
				wildcardForgeCategory = (bool?)e.Attribute("wildcardForgeCategory") ?? false,
				scrapable = (bool?)e.Attribute("scrapable") ?? false,
				craftingArea = (string)e.Attribute("craftingArea") ?? string.Empty,
				craftingToolType = ItemClass.GetItem((string)e.Attribute("craftingTool")).type,
			};
			foreach (XElement i in e.Elements("ingredient"))
			{
				// An ingredient without a count attribute counts once.
				recipe.AddIngredient(ItemClass.GetItem((string)i.Attribute("name")), (int?)i.Attribute("count") ?? 1);
			}
			CraftingManager.AddRecipe(recipe);
		}
	}

	/// <summary>A block's world data: shape (terrain), material (liquid, plant), fertile, slopes, terrainDecoration, bigRadius, smallRadius, omitSnapUp.</summary>
	private static void ReadBlockData(Block _block, XElement _e)
	{
		_block.shape.terrain = (string)_e.Attribute("shape") == "terrain";
		// The material attribute holds a single value, so a block is liquid or plant, never both.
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
		// A class attribute picks the type named "ItemClass" plus its value, so class="Gun" makes
		// an ItemClassGun through its parameterless constructor.
		ItemClass item = _e.Attribute("class") == null ? new ItemClass() : (ItemClass)System.Activator.CreateInstance(System.Type.GetType("ItemClass" + (string)_e.Attribute("class")));
		item.Id = _id;
		item.Name = (string)_e.Attribute("name");
		// Without a Stacknumber attribute the item stacks to 1.
		item.Stacknumber = new DataItem<int>((int?)_e.Attribute("Stacknumber") ?? 1);
		item.Weight = (int?)_e.Attribute("Weight") ?? 0;
		item.HasQuality = (bool?)_e.Attribute("HasQuality") ?? false;
		item.HasParts = (bool?)_e.Attribute("HasParts") ?? false;
		item.Part = (int?)_e.Attribute("Part") ?? -1;
		item.CraftingSkillExp = (int?)_e.Attribute("CraftingSkillExp") ?? 0;
		// DegradationMax becomes MaxUseTimes, which VehiclePart.IsBroken compares UseTimes
		// against.
		item.MaxUseTimes = (int?)_e.Attribute("DegradationMax") ?? 0;
		item.FuelValue = (int?)_e.Attribute("FuelValue") ?? 0;
		item.UserHidden = new DataItem<bool>((bool?)_e.Attribute("UserHidden") ?? false);
		item.MadeOfMaterial.ForgeCategory = (string)_e.Attribute("ForgeCategory");
		if (_e.Attribute("RepairTools") != null)
		{
			// A comma list such as "a,b" becomes one entry per name, with spaces kept.
			item.RepairTools = System.Array.ConvertAll(((string)_e.Attribute("RepairTools")).Split(','), s => new DataItem<string>(s));
		}
		if (_e.Attribute("RepairAmount") != null)
		{
			item.RepairAmount = new DataItem<int>((int)_e.Attribute("RepairAmount"));
			// RepairTime is read only when RepairAmount is present, and it is then required, since
			// casting a missing attribute to float throws.
			item.RepairTime = new DataItem<float>((float)_e.Attribute("RepairTime"));
		}
		item.EquipSlot = (int?)_e.Attribute("EquipSlot") ?? -1;
		// Each attribute of the armor element becomes one entry keyed by its name; without the
		// element, the empty array adds nothing.
		foreach (XAttribute a in _e.Element("armor")?.Attributes() ?? new XAttribute[0])
		{
			item.Armor[a.Name.LocalName] = (float)a;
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
		// The same id is used both for the entity and for the player it belongs to.
		_player.entityId = _player.belongsPlayerId = (int)e.Attribute("entityId");
		_player.Level = (int)e.Attribute("level");
		_player.EntityName = (string)e.Attribute("name");
		foreach (XElement s in e.Elements("skill"))
		{
			_player.Skills.list.Add(new Skill
			{
				Id = _player.Skills.list.Count,
				Name = (string)s.Attribute("name"),
				Level = (int)s.Attribute("level"),
				Experience = (int)s.Attribute("exp"),
				ExpToNextLevel = (int)s.Attribute("expToNextLevel"),
				Items = ((string)s.Attribute("items")).Split(','),
			});
			// Each skill is registered in the global table under its index, which equals its Id.
			Skills.AllSkills[_player.Skills.list.Count - 1] = _player.Skills.list[_player.Skills.list.Count - 1];
		}
		_player.bag = ReadSlots(e.Element("bag"));
		_player.inventory = ReadSlots(e.Element("toolbelt"));
	}

	/// <summary>Places a new world's blocks, as world.xml says.</summary>
	public static void LoadBlocks(World _world)
	{
		foreach (XElement e in Load("world.xml").Elements("block"))
		{
			// pos holds "x,y,z", so "10,64,-3" becomes (10, 64, -3).
			int[] p = System.Array.ConvertAll(((string)e.Attribute("pos")).Split(','), int.Parse);
			// The block goes through World.SetBlock, so a forge block also gets its tile entity.
			_world.SetBlock(new Vector3i(p[0], p[1], p[2]), Block.GetBlockValue((string)e.Attribute("name")));
		}
	}

	private static Inventory ReadSlots(XElement _e)
	{
		// The slots attribute sets the inventory's size; items fill the slots from 0 in file
		// order, with no gaps.
		Inventory inventory = new Inventory((int)_e.Attribute("slots"));
		int slot = 0;
		foreach (XElement i in _e.Elements("item"))
		{
			ItemValue itemValue = ItemClass.GetItem((string)i.Attribute("name"));
			// A missing UseTimes means unused, and a missing count means 1.
			itemValue.UseTimes = (int?)i.Attribute("UseTimes") ?? 0;
			inventory.SetItem(slot++, itemValue, (int?)i.Attribute("count") ?? 1);
		}
		return inventory;
	}

	private static XElement Load(string _file)
	{
		// Every config file is read from Data/Config under the game's data folder.
		return XElement.Load(Path.Combine(Application.dataPath, "Data", "Config", _file));
	}
}
