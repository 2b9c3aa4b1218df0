using System.Globalization;
using UnityEngine;

/// <summary>What the player does in the world that the XUi windows answer: opens a loot container, holds a control, gets on a vehicle.</summary>
public static class XUiCommands
{
	public static bool Run(string command, string[] args)
	{
		EntityPlayer player = XUiM_Player.GetPlayer(-1);
		if (player == null && command != "input")
		{
			System.Console.WriteLine("no game in progress");
			return true;
		}
		switch (command)
		{
			case "loot":
				// The block's activation and the loot roll are not here: the container holds its kind's items.
				int index = int.Parse(args[0], CultureInfo.InvariantCulture);
				LootContainer kind = LootContainer.lootList[index];
				ItemStack[] items = ItemStack.CreateArray(kind.size.x * kind.size.y);
				kind.items.ConvertAll(s => s.Clone()).CopyTo(items);
				GameManager.Instance.lootContainerOpened(new TileEntityLootContainer(index, kind.size, items));
				break;
			case "input":
				int control = int.Parse(args[0], CultureInfo.InvariantCulture);
				CustomInputs.Instance.isInput[control] = args[1] == "down";
				CustomInputs.Instance.isInputUp[control] = args[1] == "up";
				EngineLoop.Frame();
				CustomInputs.Instance.isInputUp[control] = false;
				return true;
			case "mount":
				player.AttachedToEntity = args.Length > 0 ? Scene.Find(args[0]).GetComponent<Entity>() : null;
				break;
			default:
				return false;
		}
		EngineLoop.Frame();
		return true;
	}
}
