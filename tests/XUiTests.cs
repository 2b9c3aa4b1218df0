/*
 * Runs text commands through Run: open, close, click, type, scroll, hover, frames, input, loot and
 * mount. It then reads back labels, panel alpha, active flags, tile-entity flags and controller
 * state. The constructor builds the scene and runs one frame. StartGame clicks through the NewGame
 * window and empties the dragged stack. Get, Active and Controller find components, objects and
 * window-group controllers by path or group name. Player is whatever XUiM_Player returns for -1,
 * and Stack makes a one-item stack by item name.
 */
using UnityEngine;
using Xunit;

/// <summary>The XUi windows, read from Data/Config/XUi and driven through the host's commands.</summary>
public class XUiTests : EngineTest
{
	/// <summary>
	/// Path prefix for the creative window's elements; entries below append a child name.
	/// </summary>
	private const string Creative = "XUi/StackPanels/Right/creative/";

	public XUiTests()
	{
		Scene.Build();
		EngineLoop.Frame();
	}

	private static void StartGame()
	{
		Run("open NewGame", "click Windows/NewGame/btnStart");
		// The dragged stack is cleared, so the first click of a test never drops a leftover item.
		XUiC_DragAndDropWindow.CurrentStack = ItemStack.Empty;
	}

	private static T Get<T>(string path)
	{
		return Scene.Find(path).GetComponent<T>();
	}

	private static bool Active(string path)
	{
		return Scene.Find(path).activeSelf;
	}

	private static T Controller<T>(string group) where T : XUiController
	{
		return (T)XUi.Instance.FindWindowGroupByName(group).GetChildByType<T>();
	}

	private static EntityPlayer Player => XUiM_Player.GetPlayer(-1);

	private static ItemStack Stack(string item) => new ItemStack(ItemClass.GetItem(item), 1);

	[Fact]
	public void WindowFadesInAfterTheShowDelayAndIsGoneAtOnceOnClose()
	{
		// The backpack stays at alpha 0 through five frames and is mid-fade at seven. It is fully
		// shown at ten, and closing drops it to 0 and inactive at once.
		Run("open backpack", "frames 5");
		Assert.Equal(0f, Get<UIPanel>("XUi/StackPanels/Left/backpack").alpha);
		Run("frames 2");
		Assert.InRange(Get<UIPanel>("XUi/StackPanels/Left/backpack").alpha, 0.1f, 0.9f);
		Run("frames 3");
		Assert.Equal(1f, Get<UIPanel>("XUi/StackPanels/Left/backpack").alpha);
		Run("close backpack");
		Assert.Equal((0f, false), (Get<UIPanel>("XUi/StackPanels/Left/backpack").alpha, Active("XUi/StackPanels/Left/backpack")));
	}

	[Fact]
	public void CreativeBrowserListsFiltersPagesAndGivesStacks()
	{
		StartGame();
		Run("open creative");
		// Opening the creative window also opens the backpack, and closing it closes the backpack
		// again.
		Assert.True(Active("XUi/StackPanels/Left/backpack"));
		Assert.Equal(("全部", "共 42 个", "1 stone"), (Text(Creative + "headerName"), Text(Creative + "resultCount"), Text(Creative + "grid/stack0")));
		// Narrowing to blocks and then dev blocks halves the 42 results to 21.
		Run("click " + Creative + "blocks", "click " + Creative + "devblocks");
		Assert.Equal(("全部方块", "共 21 个"), (Text(Creative + "headerName"), Text(Creative + "resultCount")));
		// Scrolling the grid by -1 moves to page 2.
		Run("click " + Creative + "items", "scroll " + Creative + "grid/stack0 -1");
		Assert.Equal(("2", "1 pistol"), (Text(Creative + "pageNumber"), Text(Creative + "grid/stack0")));
		// A search for "5" leaves one match, shown as ten canEmpty.
		Run("type " + Creative + "searchInput 5");
		Assert.Equal(("共 1 个", "10 canEmpty"), (Text(Creative + "resultCount"), Text(Creative + "grid/stack0")));
		// A normal click picks the stack into the dragged stack. With simple pickup on, a click
		// instead puts a stack of ten into the player's bag.
		Run("type " + Creative + "searchInput Leather h", "click " + Creative + "grid/stack0");
		Assert.Equal(("共 1 个", "leatherHelmet"), (Text(Creative + "resultCount"), ItemClass.GetForId(XUiC_DragAndDropWindow.CurrentStack.itemValue.type).Name));
		Run("click " + Creative + "simplepickup", "type " + Creative + "searchInput plank", "click " + Creative + "grid/stack0");
		Assert.Contains(Player.bag.GetSlots(), s => s.count == 10 && ItemClass.GetForId(s.itemValue.type).Name == "plank");
		Run("close creative");
		Assert.False(Active("XUi/StackPanels/Left/backpack"));
	}

	[Fact]
	public void LootWindowSizesToTheContainerAndTheCloseInputSavesAndFreesIt()
	{
		StartGame();
		ItemStack[] items = ItemStack.CreateArray(15);
		items[0] = Stack("wood");
		// Fifteen slots in a 5 by 3 grid size the window, header and grid background to the sizes
		// asserted below.
		TileEntityLootContainer te = new TileEntityLootContainer(0, new Vector2i(5, 3), items);
		GameManager.Instance.lootContainerOpened(te);
		const string Loot = "XUi/StackPanels/Right/looting";
		Assert.Equal((new Vector2i(375, 268), new Vector2i(378, 43), new Vector2i(378, 228)), (Get<XUiViewEvents>(Loot).View.Size, Get<XUiViewEvents>(Loot + "/header").View.Size, Get<XUiViewEvents>(Loot + "/gridBackground").View.Size));
		// The last of the 15 slots, slot14, is shown, and opening marks the container as being
		// accessed.
		Assert.Equal(("木箱", "1 wood", true, true, true), (Text(Loot + "/header/lootName"), Text(Loot + "/grid/slot0"), Active(Loot + "/header/takeAllIcon"), Active(Loot + "/grid/slot14"), te.bUserAccessing));
		// Taking a stack takes it out of the container's items, and marks the container modified.
		Run("click " + Loot + "/grid/slot0");
		Assert.Equal((true, true, "1 wood"), (items[0].IsEmpty(), te.bModified, XUiC_DragAndDropWindow.CurrentStack.ToString()));
		// The second click puts the wood back. After the loot command with 1, the take-all label
		// and slot4 are hidden and slot3 is shown.
		Run("click " + Loot + "/grid/slot0");
		Run("loot 1");
		Assert.Equal((false, true, false), (Active(Loot + "/header/takeAllLabel"), Active(Loot + "/grid/slot3"), Active(Loot + "/grid/slot4")));
		GameManager.Instance.lootContainerOpened(te);
		Assert.Equal("1 wood", Text(Loot + "/grid/slot0"));
		// Pressing and releasing input 12 closes the window. It keeps the modified flag, clears
		// the access flag and empties the locked tile entities.
		Run("input 12 down", "input 12 up");
		Assert.Equal((false, true, false, 0), (Active(Loot), te.bModified, te.bUserAccessing, GameManager.Instance.lockedTileEntities.Count));
	}

	[Fact]
	public void CharacterSheetShowsThePlayerTurnsThePreviewAndEquipsTheDraggedItem()
	{
		// Opening and closing the sheet before a game starts must not stop it working once one has
		// begun.
		Run("open character", "close character");
		StartGame();
		Run("open character", "frames 2");
		const string Sheet = "XUi/StackPanels/Left/character/";
		Assert.Equal(("等级: 1", "SURVIVOR", "0"), (Text(Sheet + "levelNumber"), Text(Sheet + "characterName"), Text(Sheet + "lblConcussive")));
		Transform preview = Scene.Find("playerpreview").transform.GetChild(0);
		Run("hover " + Sheet + "previewFrame on");
		// Hovering the preview frame turns the avatar past 180 degrees.
		Assert.True(preview.GetComponent<UMA.UMADynamicAvatar>() != null && preview.localEulerAngles.y > 180f);
		XUiC_DragAndDropWindow.CurrentStack = Stack("leatherJacket");
		Run("click " + Sheet + "previewFrame", "frames 1");
		// Dropping the jacket on the preview equips it, and the preview still has a single child.
		Assert.Equal(1, Scene.Find("playerpreview").transform.childCount);
		Run("close character", "open character", "frames 1");
		// Reopening shows the stats with the jacket on, and the dragged stack is empty.
		Assert.Equal(("8", "10", "4"), (Text(Sheet + "lblConcussive"), Text(Sheet + "lblInsulation"), Text(Sheet + "lblWeight")));
		Assert.True(XUiC_DragAndDropWindow.CurrentStack.IsEmpty());
	}

	[Fact]
	public void SlotPlaceholderShowsWhileTheEquipmentSlotIsEmpty()
	{
		StartGame();
		Run("open character");
		Assert.True(Active("XUi/StackPanels/Left/equipment/placeholders/slot0"));
		XUiC_DragAndDropWindow.CurrentStack = Stack("leatherHelmet");
		Run("click XUi/StackPanels/Left/equipment/slots/slot0");
		// Filling slot0 with a helmet hides that slot's placeholder.
		Assert.False(Active("XUi/StackPanels/Left/equipment/placeholders/slot0"));
	}

	[Fact]
	public void SkillListFiltersSortsPagesAndShowsTheSelectedSkill()
	{
		StartGame();
		const string List = "XUi/StackPanels/Left/skillList/";
		Run("open skills");
		// Skills list alphabetically.
		Assert.Equal(("armorSmithing", "athletics", "mining"), (Text(List + "list/entry0/name"), Text(List + "list/entry1/name"), Text(List + "list/entry2/name")));
		// Two page-ups reach page 2, and selecting entry1 shows toolCrafting in the info panel.
		Run("click " + List + "paging/pageUp", "click " + List + "paging/pageUp", "click " + List + "list/entry1");
		Assert.Equal(("2", "toolCrafting", "toolCrafting"), (Text(List + "paging/pageNumber"), Text(List + "list/entry1/name"), Text("XUi/StackPanels/Right/skillInfo/name")));
		Run("click " + List + "paging/pageDown", "type " + List + "filter SC");
		// Filter "SC" leaves scavenging alone, with the second entry blank.
		Assert.Equal(("scavenging", ""), (Text(List + "list/entry0/name"), Text(List + "list/entry1/name")));
		// Changing the filter after paging returns to page 1, and lowercase "sc" finds the same
		// skill.
		Run("type " + List + "filter a", "click " + List + "paging/pageUp", "type " + List + "filter sc");
		Assert.Equal(("1", "scavenging"), (Text(List + "paging/pageNumber"), Text(List + "list/entry0/name")));
	}

	[Fact]
	public void ActiveBuffsWindowListensToBuffChangesOnlyWhileOpen()
	{
		StartGame();
		Run("open buffs");
		// Opening registers the window's controller for buff changes, and closing removes every
		// listener.
		Assert.Contains(Controller<XUiC_ActiveBuffWindow>("buffs"), Player.Stats.buffChangedDelegates);
		Run("close buffs");
		Assert.Empty(Player.Stats.buffChangedDelegates);
		// Opening TitleMenu before closing buffs must still leave the buffs window inactive.
		Run("open buffs", "open TitleMenu", "close buffs");
		Assert.False(Active("XUi/StackPanels/Right/buffs"));
	}

	[Fact]
	public void ToolbeltIsVisibleWhileThePlayerLivesAndDoesNotRide()
	{
		StartGame();
		Run("open toolbelt", "frames 1");
		Assert.True(Active("XUi/Bottom/toolbelt"));
		// Mounting the vehicle hides the toolbelt. It stays hidden after the bare mount command
		// once health is 0.
		Run("mount Vehicle");
		Assert.False(Active("XUi/Bottom/toolbelt"));
		Run("mount");
		Player.Health = 0;
		Run("frames 1");
		Assert.False(Active("XUi/Bottom/toolbelt"));
	}

	[Fact]
	public void WorkstationOutputReachesItsDataAndDirtiesTheWindowGroup()
	{
		StartGame();
		Run("open workstation");
		XUiC_DragAndDropWindow.CurrentStack = Stack("plank");
		Run("click XUi/StackPanels/Right/workstation/output/slot1");
		XUiC_WorkstationOutputGrid grid = Controller<XUiC_WorkstationOutputGrid>("workstation");
		// Dropping the plank into output slot 1 sets the second of the workstation data's three
		// output stacks and dirties the group's first child.
		Assert.Equal((3, "plank", true), (grid.workstationData.OutputStacks.Length, ItemClass.GetForId(grid.workstationData.OutputStacks[1].itemValue.type).Name, XUi.Instance.FindWindowGroupByName("workstation").Controller.children[0].IsDirty));
	}
}
