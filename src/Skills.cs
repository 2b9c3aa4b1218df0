using System.Collections.Generic;

/// <summary>The player's skills; GetSkill finds the one that covers crafting an item.</summary>
public class Skills
{
	public readonly List<Skill> list = new List<Skill>();

	public Skill GetSkill(int _itemType, bool _bCreate)
	{
		string name = ItemClass.GetForId(_itemType).Name;
		return list.Find(s => System.Array.IndexOf(s.Items, name) >= 0);
	}
}
