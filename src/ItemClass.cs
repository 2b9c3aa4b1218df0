using UnityEngine;

/// <summary>A kind of item, with its data; list holds them by type (the blocks' items first).</summary>
public class ItemClass
{
	/// <summary>Part slots of an item made of parts.</summary>
	public const int cMaxParts = 4;

	public static ItemClass[] list = new ItemClass[0];

	public int Id;

	public string Name;

	/// <summary>How the item is held: an index into the animation gun-joint offsets.</summary>
	public DataItem<int> HoldType = new DataItem<int>();

	public DataItem<int> Stacknumber = new DataItem<int>(1);

	public int Weight;

	public MaterialBlock MadeOfMaterial = new MaterialBlock();

	public bool HasQuality;

	public bool HasParts;

	/// <summary>Which part slot of a parts-made item this item fills; -1 for none.</summary>
	public int Part = -1;

	public int CraftingSkillExp;

	public int MaxUseTimes;

	/// <summary>The names of the items that repair this one.</summary>
	public DataItem<string>[] RepairTools;

	/// <summary>As a repair material: the wear one piece takes off, and the seconds it takes.</summary>
	public DataItem<int> RepairAmount;

	public DataItem<float> RepairTime;

	public ItemAction[] Actions = new ItemAction[0];

	public Color IconTint = Color.white;

	public static ItemClass GetForId(int _id)
	{
		return _id >= 0 && _id < list.Length ? list[_id] : null;
	}

	/// <summary>A new item of the named kind; None if there is no such kind.</summary>
	public static ItemValue GetItem(string _name)
	{
		ItemClass itemClass = System.Array.Find(list, c => c.Name == _name);
		return itemClass == null ? ItemValue.None.Clone() : new ItemValue(itemClass.Id, false);
	}

	public bool CanStack()
	{
		return Stacknumber.Value > 1;
	}

	public bool IsBlock()
	{
		return Id < Block.list.Length;
	}

	public int GetWeight()
	{
		return Weight;
	}

	public Color GetIconTint()
	{
		return IconTint;
	}

	public string GetItemName()
	{
		return Name;
	}

	public string GetLocalizedItemName()
	{
		return Localization.Get(Name);
	}
}
