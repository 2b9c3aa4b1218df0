using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The forge, the campfire, the recipe editors, the split menu and the toggle item, driven through the host's commands.</summary>
public class ForgeTests : EngineTest
{
	public ForgeTests()
	{
		GamePrefs.Instance.Load();
		GameStats.Set(EnumGameStats.GameState, (int)GameState.Menu);
		CraftingCommands.Hand = ItemStack.Empty.Clone();
		Scene.Build();
		EngineLoop.Frame();
		Run("open NewGame", "click Windows/NewGame/btnStart");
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

	[Fact]
	public void TheForgeInFrontOfThePlayerBurnsFuelAndCastsMetalInItsMouldTakingOnlyWhatEachGridAllows()
	{
		Run("key E", "put Windows/Forge/InvInput 0 scrapIron 20", "put Windows/Forge/InvFuel 0 smallStone", "put Windows/Forge/InvOutput 0 wood");
		Assert.Equal(("", "", ""), (Slot("Windows/Forge/InvInput", 0), Slot("Windows/Forge/InvFuel", 0), Slot("Windows/Forge/InvOutput", 0)));
		CraftingCommands.Hand = ItemStack.Empty.Clone();
		Run("put Windows/Forge/InvFuel 0 wood 1", "put Windows/Forge/InvMold 0 moldForgedIron", "put Windows/Forge/InvInput 0 scrapIron 10", "frames 300");
		Assert.True(Scene.Find("Windows/Forge/Background/TextureLit").activeSelf);
		Assert.Equal(("Fuel 0:10", "Metal 0.3 kg", "Type: Iron", "Mould 0.5 kg", "Time 0:03"),
			(Text("Windows/Forge/lblFuel"), Text("Windows/Forge/lblInput"), Text("Windows/Forge/lblMetalType"), Text("Windows/Forge/lblMoldCapacity"), Text("Windows/Forge/lblMoldTime")));
		Run("frames 240");
		Assert.Equal(("1 forgedIron", "1 scrapIron"), (Slot("Windows/Forge/InvOutput", 0), Slot("Windows/Forge/InvInput", 0)));
		Run("take Windows/Forge/InvMold 0");
		Assert.Equal(("", ""), (Slot("Windows/Forge/InvInput", 0), Slot("Windows/Forge/InvOutput", 0)));
		TileEntityForge forge = (TileEntityForge)GameManager.Instance.World.GetTileEntity(0, new Vector3i(0, 0, 1));
		Assert.Equal(4, forge.listeners.Count);
		Run("close GUIWindowForge", "frames 420");
		Assert.Empty(forge.listeners);
		Assert.True(forge.GetFuelLeft(GameTimer.Instance.ticks) == 0 && forge.GetBurningItemValue().IsEmpty());
	}

	[Fact]
	public void TheCampfireListsWhatItsUtensilCooksFromCampfireBagAndToolbeltAndPickingOneMovesItsIngredientsIn()
	{
		Run("move Player 2 0 0", "key E", "put Windows/Bag/Grid 6 rawMeat 3", "put Windows/Bag/Grid 7 potato 1");
		Assert.Equal("charredMeat", Text("Windows/Campfire/List/Item0"));
		CraftingManager.AlreadyCraftedList.Add("grilledMeat");
		Run("put Windows/Campfire/Utensil 0 cookingGrill");
		Assert.Equal(("bakedPotato", "grilledMeat", Color.white, Color.green), (Text("Windows/Campfire/List/Item0"), Text("Windows/Campfire/List/Item1"),
			Scene.Find("Windows/Campfire/List/Item0").GetComponent<UILabel>().color, Scene.Find("Windows/Campfire/List/Item1").GetComponent<UILabel>().color));
		Run("click Windows/Campfire/List/Item1");
		Assert.Equal(("1 rawMeat", "2 rawMeat"), (Slot("Windows/Campfire/Grid", 0), Slot("Windows/Bag/Grid", 6)));
		Assert.Equal("grilledMeat", Scene.Find("Windows/Campfire/Grid").GetComponent<NGuiInvGridCampfire>().GetCraftableRecipe().GetName());
	}

	[Fact]
	public void TheToggleKeySwitchesTheHeldToolbeltItemAndTheItemKeepsItsState()
	{
		Run("open Toolbelt", "take Windows/Toolbelt/Grid 0", "put Windows/Toolbelt/Grid 1 stoneAxe", "put Windows/Toolbelt/Grid 0 flashlight", "key F");
		Assert.Equal("1 flashlight on", Slot("Windows/Toolbelt/Grid", 0));
		Run("take Windows/Toolbelt/Grid 0", "put Windows/Toolbelt/Grid 2 flashlight", "key F");
		Assert.Equal("1 flashlight on", Slot("Windows/Toolbelt/Grid", 2));
	}
}
