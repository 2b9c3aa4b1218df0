/*
 * Exercises the forge, campfire, recipe editors, split menu and toggle key through host commands,
 * each test starting in a default game begun by the constructor. Commands place and take items by
 * grid path, the held stack lives in CraftingCommands.Hand, and results are read from slot and
 * label text or from the world's objects. SaveAndRestart lets the editor tests save recipes to the
 * game's recipes.xml, reread them as a new start would, and still restore the file afterwards.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The forge, the campfire, the recipe editors, the split menu and the toggle item, driven through the host's commands.</summary>
public class ForgeTests : EngineTest
{
	public ForgeTests()
	{
		NewStart();
		Run("open NewGame", "click Windows/NewGame/btnStart");
	}

	[Fact]
	public void TheForgeInFrontOfThePlayerBurnsFuelAndCastsMetalInItsMouldTakingOnlyWhatEachGridAllows()
	{
		// E opens the forge in front of the player; none of these three puts is taken, so every
		// grid stays empty.
		Run("key E", "put Windows/Forge/InvInput 0 scrapIron 20", "put Windows/Forge/InvFuel 0 smallStone", "put Windows/Forge/InvOutput 0 wood");
		Assert.Equal(("", "", ""), (Slot("Windows/Forge/InvInput", 0), Slot("Windows/Forge/InvFuel", 0), Slot("Windows/Forge/InvOutput", 0)));
		// Refused stacks stay in the hand, so it is emptied before the next puts.
		CraftingCommands.Hand = ItemStack.Empty.Clone();
		Run("put Windows/Forge/InvFuel 0 wood 1", "put Windows/Forge/InvMold 0 moldForgedIron", "put Windows/Forge/InvInput 0 scrapIron 10", "frames 300");
		Assert.True(Scene.Find("Windows/Forge/Background/TextureLit").activeSelf);
		// Three hundred frames after fuel, mould and ten scrapIron go in, the forge is lit and
		// shows 0:10 of fuel, 0.3 kg of iron and a 0.5 kg mould filling in 0:03.
		Assert.Equal(("Fuel 0:10", "Metal 0.3 kg", "Type: Iron", "Mould 0.5 kg", "Time 0:03"),
			(Text("Windows/Forge/lblFuel"), Text("Windows/Forge/lblInput"), Text("Windows/Forge/lblMetalType"), Text("Windows/Forge/lblMoldCapacity"), Text("Windows/Forge/lblMoldTime")));
		Run("frames 240");
		// Two hundred forty more frames give one forged iron and leave one scrapIron in the input.
		Assert.Equal(("1 forgedIron", "1 scrapIron"), (Slot("Windows/Forge/InvOutput", 0), Slot("Windows/Forge/InvInput", 0)));
		// The input ignores stack limits.
		Run("put Windows/Forge/InvInput 0 scrapIron 100", "put Windows/Forge/InvInput 0 scrapIron 30");
		// 1 + 100 + 30 = 131, and the hand ends empty because the input took both stacks whole.
		Assert.Equal(("131 scrapIron", true), (Slot("Windows/Forge/InvInput", 0), CraftingCommands.Hand.IsEmpty()));
		Run("take Windows/Forge/InvMold 0");
		// Taking the mould out leaves both the input and output slots empty.
		Assert.Equal(("", ""), (Slot("Windows/Forge/InvInput", 0), Slot("Windows/Forge/InvOutput", 0)));
		TileEntityForge forge = (TileEntityForge)GameManager.Instance.World.GetTileEntity(0, new Vector3i(0, 0, 1));
		// Four listeners are registered while the window is open; after closing and 420 frames
		// there are none, the fuel is spent and nothing burns.
		Assert.Equal(4, forge.listeners.Count);
		Run("close GUIWindowForge", "frames 420");
		Assert.Empty(forge.listeners);
		Assert.True(forge.GetFuelLeft(GameTimer.Instance.ticks) == 0 && forge.GetBurningItemValue().IsEmpty());
	}

	[Fact]
	public void TheCampfireListsWhatItsUtensilCooksFromCampfireBagAndToolbeltAndPickingOneMovesItsIngredientsIn()
	{
		// Moving the player two units brings the campfire in front for E; without a utensil the
		// list holds only charredMeat.
		Run("move Player 2 0 0", "key E", "put Windows/Bag/Grid 6 rawMeat 3", "put Windows/Bag/Grid 7 potato 1");
		Assert.Equal("charredMeat", Text("Windows/Campfire/List/Item0"));
		// Marking grilledMeat as crafted before is what turns its entry green, against white for
		// bakedPotato.
		CraftingManager.AlreadyCraftedList.Add("grilledMeat");
		Run("put Windows/Campfire/Utensil 0 cookingGrill");
		Assert.Equal(("bakedPotato", "grilledMeat", Color.white, Color.green), (Text("Windows/Campfire/List/Item0"), Text("Windows/Campfire/List/Item1"),
			Scene.Find("Windows/Campfire/List/Item0").GetComponent<UILabel>().color, Scene.Find("Windows/Campfire/List/Item1").GetComponent<UILabel>().color));
		Run("click Windows/Campfire/List/Item1");
		// Picking grilledMeat moves one rawMeat in, taking bag slot 6 from 3 to 2.
		Assert.Equal(("1 rawMeat", "2 rawMeat"), (Slot("Windows/Campfire/Grid", 0), Slot("Windows/Bag/Grid", 6)));
		Assert.Equal("grilledMeat", Scene.Find("Windows/Campfire/Grid").GetComponent<NGuiInvGridCampfire>().GetCraftableRecipe().GetName());
		// The stack in the player's hand counts, once: a held potato still bakes, and 4 rawMeat do not make a recipe that needs 5.
		Run("take Windows/Bag/Grid 7");
		Assert.Equal("bakedPotato", Text("Windows/Campfire/List/Item0"));
		Run("put Windows/Bag/Grid 7 potato");
		// Worked count: 2 in the bag, 1 in the campfire and 1 put into the toolbelt make 4, below
		// the 5 now needed, so the entry hides.
		CraftingManager.GetRecipes("grilledMeat")[0].ingredients[0].count = 5;
		Run("put Windows/Toolbelt/Grid 1 rawMeat 1");
		Assert.False(Scene.Find("Windows/Campfire/List/Item1").activeSelf);
		// With bag and toolbelt full, picking another recipe drops the campfire's rawMeat instead of losing it.
		EntityPlayer player = GameManager.Instance.World.GetLocalPlayer();
		// Bag slot 7 keeps its potato; slot 6's rawMeat and the toolbelt's rawMeat are
		// overwritten, leaving the campfire's single rawMeat with nowhere to go.
		for (int i = 0; i < 16; i++)
		{
			if (i != 7)
			{
				player.bag.SetItem(i, ItemClass.GetItem("ammo9mm"), 100);
			}
			player.inventory.SetItem(i % 7, ItemClass.GetItem("ammo9mm"), 100);
		}
		StringWriter log = new StringWriter();
		TextWriter console = System.Console.Out;
		// Console output is captured only around the click and then restored, since this class
		// does not redirect it for the whole test.
		System.Console.SetOut(log);
		Run("click Windows/Campfire/List/Item0");
		System.Console.SetOut(console);
		Assert.Contains("ItemDropServer: 1 rawMeat", log.ToString());
		Run("open TitleMenu");
		// Leaving for the title menu empties both the campfire grid and its utensil slot.
		Assert.Equal(("", ""), (Slot("Windows/Campfire/Grid", 0), Slot("Windows/Campfire/Utensil", 0)));
	}

	[Fact]
	public void TheToggleKeySwitchesTheHeldToolbeltItemAndTheItemKeepsItsState()
	{
		Run("open Toolbelt", "take Windows/Toolbelt/Grid 0", "put Windows/Toolbelt/Grid 1 stoneAxe", "put Windows/Toolbelt/Grid 0 flashlight", "key F");
		// F switches on the flashlight held in toolbelt slot 0.
		Assert.Equal("1 flashlight on", Slot("Windows/Toolbelt/Grid", 0));
		Run("take Windows/Toolbelt/Grid 0", "put Windows/Toolbelt/Grid 2 flashlight", "key F");
		// Moved to slot 2, the flashlight still reads on after the second F press.
		Assert.Equal("1 flashlight on", Slot("Windows/Toolbelt/Grid", 2));
	}

	/// <summary>Runs the lines, then reads the recipes again as the next start does, and puts the first recipes.xml back.</summary>
	private static Recipe SaveAndRestart(string recipe, params string[] lines)
	{
		// The file's text is kept before anything runs; the finally block writes it back and
		// rereads it even when a command or the lookup throws, so later tests see the first
		// recipes.
		string path = Utils.GetGameDir("Data/Config") + "/recipes.xml";
		string saved = File.ReadAllText(path);
		try
		{
			Run(lines);
			WorldStaticData.Init();
			return CraftingManager.GetRecipes(recipe)[0];
		}
		finally
		{
			File.WriteAllText(path, saved);
			WorldStaticData.Init();
		}
	}

	[Fact]
	public void TheCampfireEditorListsTheUtensilsRecipesLaysOutItsGridAndKeepsTheTimeWhenTheFieldIsNoNumber()
	{
		Run("open CampfireRecipeEditor", "put Windows/CampfireRecipeEditor/Utensil 0 stick", "frames 2");
		// A stick utensil lays out one active slot, a cooking grill four.
		Assert.Equal(1, Scene.Find("Windows/CampfireRecipeEditor/Grid/GridPanel/UIGrid").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
		Run("take Windows/CampfireRecipeEditor/Utensil 0", "put Windows/CampfireRecipeEditor/Utensil 0 cookingGrill", "frames 2");
		Assert.Equal(4, Scene.Find("Windows/CampfireRecipeEditor/Grid/GridPanel/UIGrid").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
		Assert.Equal(("<new item>", "bakedPotato", "grilledMeat"), (Text("Windows/CampfireRecipeEditor/List/Item0"), Text("Windows/CampfireRecipeEditor/List/Item1"), Text("Windows/CampfireRecipeEditor/List/Item2")));
		// A recipe selected before the utensil changes keeps its ingredients when one of the new utensil's recipes is picked.
		Run("click Windows/CampfireRecipeEditor/List/Item1", "take Windows/CampfireRecipeEditor/Utensil 0", "frames 2", "click Windows/CampfireRecipeEditor/List/Item1");
		// bakedPotato still has one ingredient and the cooking grill as its tool after the utensil
		// was taken out and the same entry picked again.
		Assert.Equal((1, "cookingGrill"), (CraftingManager.GetRecipes("bakedPotato")[0].ingredients.Count, ItemClass.GetForId(CraftingManager.GetRecipes("bakedPotato")[0].craftingToolType).Name));
		Run("put Windows/CampfireRecipeEditor/Utensil 0 cookingGrill", "frames 2");
		Recipe r = SaveAndRestart("bakedPotato", "click Windows/CampfireRecipeEditor/List/Item1", "put Windows/CampfireRecipeEditor/Grid 1 rawMeat",
			"type Windows/CampfireRecipeEditor/edtCraftTime soon", "click Windows/CampfireRecipeEditor/btnSave");
		// The time stays at 30 because "soon" is no number, while the rawMeat added to slot 1
		// makes two ingredients.
		Assert.Equal((30f, 2, "cookingGrill"), (r.craftingTime, r.ingredients.Count, ItemClass.GetForId(r.craftingToolType).Name));
	}

	[Fact]
	public void TheRecipeEditorMakesANewGeneralRecipeWithItsTimeAndExperienceThatTheNextStartReads()
	{
		Run("open RecipeEditor");
		Assert.Equal(("<new item>", "pistol"), (Text("Windows/RecipeEditor/List/Item0"), Text("Windows/RecipeEditor/List/Item1")));
		Recipe r = SaveAndRestart("stick", "click Windows/RecipeEditor/List/Item0", "put Windows/RecipeEditor/Output 0 stick 2", "put Windows/RecipeEditor/Grid 0 wood 1",
			"put Windows/RecipeEditor/Grid 1 smallStone 1", "type Windows/RecipeEditor/edtCraftTime 3", "type Windows/RecipeEditor/edtLearnExp 15", "type Windows/RecipeEditor/edtCraftExp x",
			"click Windows/RecipeEditor/List/Item1", "click Windows/RecipeEditor/btnSave");
		// The new recipe's edits are written back when pistol is picked: its grid, its times, and the craft experience it was shown with (1).
		Assert.Equal((2, 3f, 15, 1, "wood smallStone"), (r.count, r.craftingTime, r.unlockExpGain, r.craftExpGain, string.Join(" ", r.ingredients.Select(i => ItemClass.GetForId(i.itemValue.type).Name))));
		// With no general recipes the editor opens on a new one.
		EngineLoop.Reset();
		// A fresh start with every general recipe cleared, then the editor opens on an empty list.
		NewStart();
		CraftingManager.ClearAllGeneralRecipes();
		Run("open RecipeEditor");
		// The recipes are read again from the file once the editor has opened.
		WorldStaticData.Init();
		Assert.Equal("<new item>", Text("Windows/RecipeEditor/List/Item0"));
	}

	[Fact]
	public void TheSplitMenuOnAStackOfNOffersOneToNMinusOneFromTheHalfIsOffForOneAndPutsThePartInAFreeSlot()
	{
		Run("open Bag", "menu Windows/Bag/Grid 1");
		// Slot 1 holds 12 smallStone, so the range is 1..11 and the default is half, 6.
		Assert.Equal(("1..11", "6"), (Text("Windows/ContextMenu/Split/Item0"), Scene.Find("Windows/ContextMenu/Split/Item0").GetComponent<UIInput>().value));
		Run("type Windows/ContextMenu/Split/Item0 20", "click Windows/ContextMenu/Split/Item1");
		// Typing 20, above the range, splits off 11, leaving 1 in slot 1 and putting 11 in the
		// free slot 6.
		Assert.Equal(("1 smallStone", "11 smallStone", 11), (Slot("Windows/Bag/Grid", 1), Slot("Windows/Bag/Grid", 6), GameManager.Instance.World.GetLocalPlayer().bag.GetItem(6).count));
		Run("menu Windows/Bag/Grid 1");
		// A stack of one cannot be split, so the split entry's collider is off.
		Assert.False(Scene.Find("Windows/ContextMenu/Split/Item1").GetComponent<Collider>().enabled);
		Run("open TitleMenu");
		// Going to the title menu closes the context menu.
		Assert.False(Scene.Find("Windows/ContextMenu").activeSelf);
	}
}
