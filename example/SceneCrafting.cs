/*
 * Describes and wires the bag, toolbelt and crafting windows. CraftingTable pairs each scene path
 * with the component types expected there, and CraftingInactive names the three window roots.
 * SetUpCrafting then sizes each inventory grid through SetGrid. It also gives the crafting grid
 * and the recipe list the transforms of the widgets they drive, reading the objects and components
 * that the table lists.
 */
using System;
using UnityEngine;

/// <summary>The in-game windows' part of the scene: the bag, the toolbelt and the workbench, and what their prefabs set in the inspector.</summary>
public static partial class Scene
{
	/// <summary>
	/// Entries built with this carry the given grid type plus NGuiInvGridClearOnWorldChange. Here
	/// that means the crafting output and input grids; the bag and toolbelt grids get no such
	/// component.
	/// </summary>
	private static Type[] Grid(Type t) => new[] { t, typeof(NGuiInvGridClearOnWorldChange) };

	private static readonly (string path, Type[] components)[] CraftingTable =
	{
		("Windows/NewGame/GameOptionsPanel/Page2/CraftTimer", Input),
		("Windows/Bag", new[] { typeof(NGuiWdwInventory) }),
		("Windows/Bag/Grid", new[] { typeof(NGuiInvGridInventory) }),
		("Windows/Bag/Grid/GridPanel/UIGrid", new[] { typeof(UIGrid) }),
		("Windows/Bag/btnPreviousPage", new[] { typeof(NGuiInvGridPageButton), typeof(BoxCollider) }),
		("Windows/Bag/btnNextPage", new[] { typeof(NGuiInvGridPageButton), typeof(BoxCollider) }),
		("Windows/Toolbelt", new[] { typeof(NGuiWdwInventory) }),
		("Windows/Toolbelt/Grid", new[] { typeof(NGuiInvGridInventory) }),
		("Windows/Toolbelt/Grid/GridPanel/UIGrid", new[] { typeof(UIGrid) }),
		("Windows/Crafting", new[] { typeof(NGuiWdwCrafting) }),
		("Windows/Crafting/Output", Grid(typeof(NGuiInvGridCrafted))),
		("Windows/Crafting/Output/GridPanel/UIGrid", new[] { typeof(UIGrid) }),
		("Windows/Crafting/Grid", Grid(typeof(NGuiInvGridCrafting))),
		("Windows/Crafting/Grid/GridPanel/UIGrid", new[] { typeof(UIGrid) }),
		("Windows/Crafting/RecipeList", new[] { typeof(UILabel), typeof(NGuiListCraftableItems) }),
		("Windows/Crafting/btnCraft", Button),
		("Windows/Crafting/sprPreview", new[] { typeof(UISprite) }),
		("Windows/Crafting/sprPreviewFilled", new[] { typeof(UISprite) }),
		("Windows/Crafting/sprPreviewPercentage", new[] { typeof(UISprite) }),
		("Windows/Crafting/lblOutput", Label),
		("Windows/Crafting/lblCount", Label),
		("Windows/Crafting/lblTime", Label),
	};

	private static readonly string[] CraftingInactive = { "Windows/Bag", "Windows/Toolbelt", "Windows/Crafting" };

	private static void SetUpCrafting()
	{
		SetGrid("Windows/Bag/Grid", 4, 2);
		SetGrid("Windows/Toolbelt/Grid", 7, 1);
		SetGrid("Windows/Crafting/Output", 1, 1);
		// Sizes are columns then rows: bag 4 by 2, toolbelt 7 by 1, output one slot, crafting grid
		// 3 by 3. The crafting grid's result can be cast because CraftingTable puts
		// NGuiInvGridCrafting on that path.
		NGuiInvGridCrafting crafting = (NGuiInvGridCrafting)SetGrid("Windows/Crafting/Grid", 3, 3);
		// The page buttons move the bag by PageAdd: back one page, or forward one page.
		Find("Windows/Bag/btnPreviousPage").GetComponent<NGuiInvGridPageButton>().PageAdd = -1;
		Find("Windows/Bag/btnNextPage").GetComponent<NGuiInvGridPageButton>().PageAdd = 1;
		Find("Windows/Toolbelt").GetComponent<NGuiWdwInventory>().IsToolbelt = true;
		NGuiListCraftableItems list = Find("Windows/Crafting/RecipeList").GetComponent<NGuiListCraftableItems>();
		list.InvGridBag = Find("Windows/Bag/Grid").transform;
		list.InvGridQuickAccess = Find("Windows/Toolbelt/Grid").transform;
		crafting.CraftedGrid = Find("Windows/Crafting/Output").transform;
		// Reads the NGuiInvGridCrafted that CraftingTable places on the output object, through the
		// transform stored on the line above.
		crafting.uiInvGridCraftedItem = crafting.CraftedGrid.GetComponent<NGuiInvGridCrafted>();
		crafting.RecipeList = list.transform;
		crafting.btnCraft = Find("Windows/Crafting/btnCraft").transform;
		crafting.sprPreview = Find("Windows/Crafting/sprPreview").transform;
		crafting.sprPreviewFilled = Find("Windows/Crafting/sprPreviewFilled").transform;
		crafting.sprPreviewPercentage = Find("Windows/Crafting/sprPreviewPercentage").transform;
		crafting.lblOutput = Find("Windows/Crafting/lblOutput").transform;
		crafting.lblCountValue = Find("Windows/Crafting/lblCount").transform;
		crafting.lblTimeValue = Find("Windows/Crafting/lblTime").transform;
	}

	/// <summary>
	/// GetComponent&lt;NGuiInvGrid&gt; also matches derived grid types, so callers can cast the
	/// returned grid to its concrete type. Only col and row are set here.
	/// </summary>
	private static NGuiInvGrid SetGrid(string path, int col, int row)
	{
		NGuiInvGrid grid = Find(path).GetComponent<NGuiInvGrid>();
		grid.col = col;
		grid.row = row;
		return grid;
	}
}
