using System;
using System.Globalization;
using UnityEngine;

/// <summary>The player's hands on the inventory grids (put, take), and what show prints of the player and of a sprite that shows an item.</summary>
public static class CraftingCommands
{
	/// <summary>The stack the player holds: picked up by take, dropped by put.</summary>
	public static ItemStack Hand = ItemStack.Empty.Clone();

	/// <summary>
	/// take PATH SLOT: picks up the slot's stack. put PATH SLOT ITEM [COUNT]: drops COUNT (all, or
	/// 1) of ITEM on the slot, from the hand if it holds ITEM, else a stack brought from elsewhere.
	/// </summary>
	public static void Run(string command, GameObject target, string[] args)
	{
		NGuiInvGrid grid = target.GetComponent<NGuiInvGrid>();
		int slot = int.Parse(args[0], CultureInfo.InvariantCulture);
		if (command == "take" && Hand.IsEmpty())
		{
			Hand = grid.PickUpItemStack(slot);
		}
		else if (command == "put")
		{
			ItemValue itemValue = ItemClass.GetItem(args[1]);
			bool fromHand = !Hand.IsEmpty() && Hand.itemValue.type == itemValue.type;
			int count = args.Length > 2 ? int.Parse(args[2], CultureInfo.InvariantCulture) : fromHand ? Hand.count : 1;
			ItemStack drop = fromHand ? new ItemStack(Hand.itemValue.Clone(), Math.Min(count, Hand.count)) : new ItemStack(itemValue, count);
			Hand.count -= fromHand ? drop.count : 0;
			NGuiDragAndDropItemRoot.item = new NGuiDragAndDropItemRoot(drop);
			ItemStack back = grid.DropItemStack(slot, drop);
			if (!back.IsEmpty())
			{
				back.count += Hand.IsEmpty() || Hand.itemValue.type != back.itemValue.type ? 0 : Hand.count;
				Hand = back;
			}
			NGuiDragAndDropItemRoot.item = Hand.IsEmpty() ? null : new NGuiDragAndDropItemRoot(Hand);
		}
		Console.WriteLine("hand: " + (Hand.IsEmpty() ? "empty" : Hand.ToString()));
	}

	public static string Describe(EntityPlayer p)
	{
		return "[player level " + p.GetLevel() + ", experience " + p.Experience + ", skills " + string.Join(", ", p.Skills.list) + "]";
	}

	public static string Describe(UISprite sp)
	{
		return "sprite " + sp.spriteName + (sp.fillAmount > 0f ? " filled " + sp.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "");
	}
}
