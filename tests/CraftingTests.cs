using UnityEngine;
using Xunit;

/// <summary>A game in progress: the bag, toolbelt and workbench grids, driven through the host's commands.</summary>
public class CraftingTests : EngineTest
{
	public CraftingTests()
	{
		GamePrefs.Instance.Load();
		GameStats.Set(EnumGameStats.GameState, (int)GameState.Menu);
		CraftingCommands.Hand = ItemStack.Empty.Clone();
		Scene.Build();
		EngineLoop.Frame();
	}

	private static void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			Program.Run(line);
		}
	}

	private static string Slot(string grid, int i)
	{
		return Scene.Find(grid + "/GridPanel/UIGrid/Slot" + i).GetComponent<UILabel>().text;
	}

	private static string Text(string path)
	{
		return Scene.Find(path).GetComponent<UILabel>().text;
	}

	private static EntityPlayer Player => GameManager.Instance.World.GetLocalPlayer();

	private static void StartGame(string craftTimer = "1")
	{
		Run("open NewGame", "click Windows/NewGame/Paging/btnNextPage", "type Windows/NewGame/GameOptionsPanel/Page2/CraftTimer " + craftTimer, "click Windows/NewGame/btnStart", "open Crafting");
	}

	[Fact]
	public void AGameShowsThePlayersItemsGridsAndInventoryFollowEachOtherAndItsEndClearsTheWorkbench()
	{
		StartGame();
		Assert.Equal((int)GameState.GameStarted, GameStats.GetInt(EnumGameStats.GameState));
		Assert.Equal(("20 wood", "1 stoneAxe wear 40/100"), (Slot("Windows/Bag/Grid", 0), Slot("Windows/Toolbelt/Grid", 0)));
		Run("take Windows/Toolbelt/Grid 0", "click Windows/Bag/btnNextPage", "put Windows/Bag/Grid 1 stoneAxe");
		Assert.Equal("1 stoneAxe wear 40/100", Slot("Windows/Bag/Grid", 1));
		Assert.True(Player.inventory.GetItem(0).IsEmpty());
		Assert.Equal(40, Player.bag.GetItem(9).itemValue.UseTimes);
		Player.inventory.SetItem(3, ItemClass.GetItem("plank"), 7);
		Assert.Equal("7 plank", Slot("Windows/Toolbelt/Grid", 3));
		Run("click Windows/Bag/btnPreviousPage", "put Windows/Crafting/Grid 4 wood 2", "frames 10");
		Assert.Equal("20 wood", Slot("Windows/Bag/Grid", 0));
		ulong ticks = GameTimer.Instance.ticks;
		Run("open TitleMenu", "frames 1");
		Assert.True(ticks >= 3 && GameManager.Instance.World == null);
		Assert.Equal((int)GameState.Menu, GameStats.GetInt(EnumGameStats.GameState));
		Assert.Equal("", Slot("Windows/Crafting/Grid", 4));
	}
}
