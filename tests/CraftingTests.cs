/*
 * Plays a game through the host's text commands and reads the result back from slot and label
 * text, the player's containers and the console log. The constructor routes Console output into a
 * buffer before NewStart, so drop messages such as ItemDropServer lines can be searched later, and
 * Dispose puts the old writer back before the base cleanup. The local StartGame opens the new-game
 * window, sets the craft timer on the second options page, starts and opens the crafting window,
 * so every test except the music one begins in a game with the workbench showing.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>A game in progress: the bag, toolbelt and workbench grids, driven through the host's commands.</summary>
public class CraftingTests : EngineTest
{
	/// <summary>
	/// Holds all console output written during the test; Log reads it as one string.
	/// </summary>
	private readonly StringWriter log = new StringWriter();
	/// <summary>
	/// The writer that was current at construction, put back by Dispose.
	/// </summary>
	private readonly TextWriter console = Console.Out;

	private string Log => log.ToString();

	public CraftingTests()
	{
		Console.SetOut(log);
		NewStart();
	}

	public override void Dispose()
	{
		Console.SetOut(console);
		base.Dispose();
	}

	private static EntityPlayer Player => GameManager.Instance.World.GetLocalPlayer();

	private static void StartGame(string craftTimer = "1")
	{
		// Hides the base StartGame that takes a world seed; this one leaves the seed alone and
		// types the craft timer instead, "1" unless a test passes another.
		Run("open NewGame", "click Windows/NewGame/Paging/btnNextPage", "type Windows/NewGame/GameOptionsPanel/Page2/CraftTimer " + craftTimer, "click Windows/NewGame/btnStart", "open Crafting");
	}

	[Fact]
	public void AGameShowsThePlayersItemsGridsAndInventoryFollowEachOtherAndItsEndClearsTheWorkbench()
	{
		StartGame();
		Assert.Equal((int)GameState.GameStarted, GameStats.GetInt(EnumGameStats.GameState));
		Assert.Equal(("20 wood", "1 stoneAxe wear 40/100"), (Slot("Windows/Bag/Grid", 0), Slot("Windows/Toolbelt/Grid", 0)));
		// The axe goes to page two, slot 1, which is bag index 9 below: eight slots per page, 8 +
		// 1 = 9.
		Run("take Windows/Toolbelt/Grid 0", "click Windows/Bag/btnNextPage", "put Windows/Bag/Grid 1 stoneAxe");
		Assert.Equal("1 stoneAxe wear 40/100", Slot("Windows/Bag/Grid", 1));
		Assert.True(Player.inventory.GetItem(0).IsEmpty());
		Assert.Equal(40, Player.bag.GetItem(9).itemValue.UseTimes);
		// Writing the inventory directly shows up in the grid label, so data reaches the view
		// without a command.
		Player.inventory.SetItem(3, ItemClass.GetItem("plank"), 7);
		Assert.Equal("7 plank", Slot("Windows/Toolbelt/Grid", 3));
		// Putting wood into the workbench leaves bag slot 0 at 20, and ten frames later it is
		// still 20.
		Run("click Windows/Bag/btnPreviousPage", "put Windows/Crafting/Grid 4 wood 2", "frames 10");
		Assert.Equal("20 wood", Slot("Windows/Bag/Grid", 0));
		ulong ticks = GameTimer.Instance.ticks;
		Run("open TitleMenu", "frames 1");
		// At least three timer ticks passed during the game; leaving for the title menu removes
		// the world and the world generator.
		Assert.True(ticks >= 3 && GameManager.Instance.World == null && RandomWorldGenerator.Instance == null);
		Assert.Equal((int)GameState.Menu, GameStats.GetInt(EnumGameStats.GameState));
		Assert.Equal("", Slot("Windows/Crafting/Grid", 4));
	}

	[Fact]
	public void IngredientsInTheWorkbenchShowTheirRecipeAndAMixThatMakesNothingShowsNone()
	{
		StartGame();
		Run("put Windows/Crafting/Grid 0 wood 5");
		// Worked numbers: five wood show 20 planks and 0:10, which CraftTimerZero below confirms
		// as two stacks of 10.
		Assert.Equal(("plank", "20", "0:10", "plank"), (Text("Windows/Crafting/lblOutput"), Text("Windows/Crafting/lblCount"), Text("Windows/Crafting/lblTime"), Scene.Find("Windows/Crafting/sprPreview").GetComponent<UISprite>().spriteName));
		Run("put Windows/Crafting/Grid 1 smallStone 1");
		Assert.Equal(("", "0", "0:00"), (Text("Windows/Crafting/lblOutput"), Text("Windows/Crafting/lblCount"), Text("Windows/Crafting/lblTime")));
		Assert.False(Scene.Find("Windows/Crafting/sprPreview").activeSelf || Scene.Find("Windows/Crafting/sprPreviewFilled").activeSelf);
	}

	[Fact]
	public void CraftingTakesTheRecipesTimeGivesQualityFromTheSkillAndExperience()
	{
		StartGame();
		// The stone axe is not in bag slot 6 after 590 frames but is after 600.
		Run("put Windows/Crafting/Grid 0 wood 2", "put Windows/Crafting/Grid 1 smallStone 3", "click Windows/Crafting/btnCraft", "frames 590");
		Assert.Equal("", Slot("Windows/Bag/Grid", 6));
		Run("frames 10");
		Assert.Equal(("", "1 stoneAxe q15 wear 0/100"), (Slot("Windows/Crafting/Grid", 0), Slot("Windows/Bag/Grid", 6)));
		Assert.Equal((10, 7), (Player.Experience, Player.Skills.list[0].Experience));
	}

	[Fact]
	public void CraftTimerZeroCraftsAtOnceInStacksOfTheStackSize()
	{
		StartGame("0");
		// With timer 0 the 20 planks from five wood arrive at once as two stacks of 10 in slots 6
		// and 7.
		Run("put Windows/Crafting/Grid 0 wood 5", "click Windows/Crafting/btnCraft");
		Assert.Equal(("10 plank", "10 plank"), (Slot("Windows/Bag/Grid", 6), Slot("Windows/Bag/Grid", 7)));
	}

	[Fact]
	public void WithBagAndBeltFullTheOutputDropsAndTheTooltipSaysSo()
	{
		StartGame();
		Run("put Windows/Crafting/Grid 0 wood 2", "click Windows/Crafting/btnCraft");
		// Fills bag slots 1 to 15 and, through i % 7, every toolbelt slot 0 to 6, while bag slot 0
		// keeps its 20 wood.
		for (int i = 1; i < 16; i++)
		{
			Player.bag.SetItem(i, ItemClass.GetItem("ammo9mm"), 100);
			Player.inventory.SetItem(i % 7, ItemClass.GetItem("ammo9mm"), 100);
		}
		Run("frames 125");
		// One of the two wood was used and its 4 planks (20 planks / 5 wood) had no room, so they
		// were dropped and the other wood stays in the workbench.
		Assert.Equal(("Inventory full: plank", "1 wood"), (Text("Tooltip"), Slot("Windows/Crafting/Grid", 0)));
		Assert.Contains("ItemDropServer: 4 plank", Log);
	}

	[Fact]
	public void RepairTakesTheMaterialsTimeAndLowersTheWearNotBelowZero()
	{
		StartGame();
		Run("take Windows/Toolbelt/Grid 0", "put Windows/Crafting/Grid 0 stoneAxe", "put Windows/Crafting/Grid 1 smallStone 3");
		// Repairing the axe with three stones shows 0:04; after 241 frames the wear, at 40 before,
		// stops at 0 and one stone is left, so two were used.
		Assert.Equal("0:04", Text("Windows/Crafting/lblTime"));
		Run("click Windows/Crafting/btnCraft", "frames 241");
		Assert.Equal(("1 stoneAxe wear 0/100", "1 smallStone"), (Slot("Windows/Bag/Grid", 6), Slot("Windows/Crafting/Grid", 1)));
	}

	[Fact]
	public void ScrapBreaksItemsDownByWeightInTheTimeTheCodeComputes()
	{
		StartGame();
		// The empty can came from bag slot 2, and its 6 scrapIron land back in that slot after 361
		// frames.
		Run("take Windows/Bag/Grid 2", "put Windows/Crafting/Grid 4 canEmpty");
		Assert.Equal(("scrapIron", "6", "0:06"), (Text("Windows/Crafting/lblOutput"), Text("Windows/Crafting/lblCount"), Text("Windows/Crafting/lblTime")));
		Run("click Windows/Crafting/btnCraft", "frames 361");
		Assert.Equal(("", "6 scrapIron"), (Slot("Windows/Crafting/Grid", 4), Slot("Windows/Bag/Grid", 2)));
	}

	[Fact]
	public void AnItemInTheOutputSlotBreaksIntoItsPartsOrItsScrapRecipesIngredients()
	{
		StartGame("0");
		Run("take Windows/Bag/Grid 3", "put Windows/Crafting/Grid 3 pistolBarrel", "take Windows/Bag/Grid 4", "put Windows/Crafting/Grid 4 pistolReceiver");
		Run("take Windows/Bag/Grid 5", "put Windows/Crafting/Grid 5 pistolGrip");
		// The crafted pistol lands in bag slot 3, from which it is taken and put into the output
		// slot, breaking into its three parts in grid slots 0 to 2.
		Run("click Windows/Crafting/btnCraft", "take Windows/Bag/Grid 3", "put Windows/Crafting/Output 0 pistol");
		Assert.Equal(("1 pistolBarrel", "1 pistolReceiver", "1 pistolGrip"), (Slot("Windows/Crafting/Grid", 0), Slot("Windows/Crafting/Grid", 1), Slot("Windows/Crafting/Grid", 2)));
		// With one part moved back to the bag, taking from the output slot leaves nothing in the
		// hand.
		Run("take Windows/Crafting/Grid 0", "put Windows/Bag/Grid 3 pistolBarrel", "take Windows/Crafting/Output 0");
		Assert.True(CraftingCommands.Hand.IsEmpty());
		// The stone axe, which has no part list, breaks into scrap-recipe ingredients; taking grid
		// slot 0 gives the hand 3 smallStone and empties the output.
		Run("take Windows/Toolbelt/Grid 0", "put Windows/Crafting/Output 0 stoneAxe", "take Windows/Crafting/Grid 0");
		Assert.Equal(("3 smallStone", ""), (CraftingCommands.Hand.ToString(), Slot("Windows/Crafting/Output", 0)));
	}

	[Fact]
	public void MusicFadedOutInALongMenuComesBackSoonInAGame()
	{
		// Two thousand frames in the menu let the music fade; sixty frames into a game it is back
		// above 0.05.
		Run("frames 2000", "open NewGame", "click Windows/NewGame/btnStart", "frames 60");
		Assert.True(Scene.Find("BackgroundMusic").GetComponent<AudioSource>().volume > 0.05f);
	}
}
