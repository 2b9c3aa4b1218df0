/*
 * Describes and wires the forge, the campfire, both recipe editors and the item context menu.
 * ForgeTable pairs scene paths with expected component types, and ForgeInactive lists the five
 * window roots. The table reuses the Label, Input and Button sets and the Grid helper from the
 * other parts of Scene. SetUpForge sizes the grids through SetGrid and gives each list script the
 * transforms of its grids, fields and buttons. The cooking list also takes the bag and toolbelt
 * grids declared in CraftingTable.
 */
using System;
using UnityEngine;

/// <summary>The forge, the campfire, the two recipe editors and the item context menu, and what their prefabs set in the inspector.</summary>
public static partial class Scene
{
	/// <summary>
	/// Label, Input and Button are properties that build a new array on each read. GridPanel and
	/// Sprite are instead single arrays shared by every entry that uses them.
	/// </summary>
	private static readonly Type[] GridPanel = { typeof(UIGrid) };

	private static readonly Type[] Sprite = { typeof(UISprite) };

	/// <summary>
	/// Window roots take an empty type array, so they appear by path with no component listed. The
	/// campfire grids use Grid and so also clear on world change. The recipe editors' grids are
	/// plain NGuiInvGrid.
	/// </summary>
	private static readonly (string path, Type[] components)[] ForgeTable =
	{
		("Windows/Forge", new Type[0]),
		("Windows/Forge/Background/TextureLit", new[] { typeof(UITexture) }),
		("Windows/Forge/Background/TextureNotLit", new[] { typeof(UITexture) }),
		("Windows/Forge/lblFuel", Label), ("Windows/Forge/lblInput", Label), ("Windows/Forge/lblMetalType", Label), ("Windows/Forge/lblMold", Label),
		("Windows/Forge/lblMoldCapacity", Label), ("Windows/Forge/lblMoldTime", Label),
		("Windows/Forge/sprItemBurning", Sprite), ("Windows/Forge/sprPreview", Sprite), ("Windows/Forge/sprPreviewFilled", Sprite), ("Windows/Forge/sprPreviewPercentage", Sprite),
		("Windows/Forge/InvFuel", new[] { typeof(NGuiInvGridForge) }), ("Windows/Forge/InvFuel/GridPanel/UIGrid", GridPanel),
		("Windows/Forge/InvInput", new[] { typeof(NGuiInvGridForge) }), ("Windows/Forge/InvInput/GridPanel/UIGrid", GridPanel),
		("Windows/Forge/InvMold", new[] { typeof(NGuiInvGridForge) }), ("Windows/Forge/InvMold/GridPanel/UIGrid", GridPanel),
		("Windows/Forge/InvOutput", new[] { typeof(NGuiInvGridForge) }), ("Windows/Forge/InvOutput/GridPanel/UIGrid", GridPanel),
		("Windows/Campfire", new Type[0]),
		("Windows/Campfire/Grid", Grid(typeof(NGuiInvGridCampfire))), ("Windows/Campfire/Grid/GridPanel/UIGrid", GridPanel),
		("Windows/Campfire/Utensil", Grid(typeof(NGuiInvGridCampfire))), ("Windows/Campfire/Utensil/GridPanel/UIGrid", GridPanel),
		("Windows/Campfire/List", new[] { typeof(NGuiListCookableItems) }),
		("Windows/CampfireRecipeEditor", new Type[0]),
		("Windows/CampfireRecipeEditor/Grid", new[] { typeof(NGuiInvGrid) }), ("Windows/CampfireRecipeEditor/Grid/GridPanel/UIGrid", GridPanel),
		("Windows/CampfireRecipeEditor/Output", new[] { typeof(NGuiInvGrid) }), ("Windows/CampfireRecipeEditor/Output/GridPanel/UIGrid", GridPanel),
		("Windows/CampfireRecipeEditor/Utensil", new[] { typeof(NGuiInvGrid) }), ("Windows/CampfireRecipeEditor/Utensil/GridPanel/UIGrid", GridPanel),
		("Windows/CampfireRecipeEditor/lblOutput", Label), ("Windows/CampfireRecipeEditor/edtCraftTime", Input), ("Windows/CampfireRecipeEditor/btnSave", Button),
		("Windows/CampfireRecipeEditor/List", new[] { typeof(NGuiListCookableItemsEditor) }),
		("Windows/RecipeEditor", new Type[0]),
		("Windows/RecipeEditor/Grid", new[] { typeof(NGuiInvGrid) }), ("Windows/RecipeEditor/Grid/GridPanel/UIGrid", GridPanel),
		("Windows/RecipeEditor/Output", new[] { typeof(NGuiInvGrid) }), ("Windows/RecipeEditor/Output/GridPanel/UIGrid", GridPanel),
		("Windows/RecipeEditor/edtCraftTime", Input), ("Windows/RecipeEditor/edtLearnExp", Input), ("Windows/RecipeEditor/edtCraftExp", Input),
		("Windows/RecipeEditor/btnSave", Button),
		("Windows/RecipeEditor/List", new[] { typeof(NGuiListEditableRecipes) }),
		("Windows/ContextMenu", new[] { typeof(NGUIItemContextMenuManager) }),
		("Windows/ContextMenu/Split", new[] { typeof(NGUIItemContextMenuLevelSplitItem) }),
	};

	private static readonly string[] ForgeInactive = { "Windows/Forge", "Windows/Campfire", "Windows/CampfireRecipeEditor", "Windows/RecipeEditor", "Windows/ContextMenu" };

	private static void SetUpForge()
	{
		// The grid path is built from each enum value's name, so Fuel becomes
		// Windows/Forge/InvFuel; ForgeTable declares InvFuel, InvInput, InvMold and InvOutput.
		// Fuel and Input get three columns and every other value one, all with one row. Each grid
		// is also told its own type.
		foreach (EnumForgeGridType type in Enum.GetValues(typeof(EnumForgeGridType)))
		{
			((NGuiInvGridForge)SetGrid("Windows/Forge/Inv" + type, type == EnumForgeGridType.Fuel || type == EnumForgeGridType.Input ? 3 : 1, 1)).GridType = type;
		}
		// Only this two by two cooking grid is sized here. The campfire utensil grid and the
		// editors' output and utensil grids are left as they are.
		SetGrid("Windows/Campfire/Grid", 2, 2);
		NGuiListCookableItems cooking = Find("Windows/Campfire/List").GetComponent<NGuiListCookableItems>();
		cooking.InvGridCraftingGrid = Find("Windows/Campfire/Grid").transform;
		cooking.InvGridUtensil = Find("Windows/Campfire/Utensil").transform;
		// Points the cooking list at the same bag and toolbelt grid objects that SetUpCrafting
		// gives the recipe list.
		cooking.InvGridBag = Find("Windows/Bag/Grid").transform;
		cooking.InvGridQuickAccess = Find("Windows/Toolbelt/Grid").transform;
		SetGrid("Windows/CampfireRecipeEditor/Grid", 2, 2);
		NGuiListCookableItemsEditor cookingEditor = Find("Windows/CampfireRecipeEditor/List").GetComponent<NGuiListCookableItemsEditor>();
		cookingEditor.InvGridCraftingGrid = Find("Windows/CampfireRecipeEditor/Grid").transform;
		cookingEditor.InvGridCraftedItemGrid = Find("Windows/CampfireRecipeEditor/Output").transform;
		cookingEditor.InvGridUtensilGrid = Find("Windows/CampfireRecipeEditor/Utensil").transform;
		cookingEditor.OutputLabel = Find("Windows/CampfireRecipeEditor/lblOutput").transform;
		cookingEditor.edtCraftTime = Find("Windows/CampfireRecipeEditor/edtCraftTime").transform;
		cookingEditor.BtnSave = Find("Windows/CampfireRecipeEditor/btnSave").transform;
		// The recipe editor's grid is three by three, like the crafting grid. The campfire
		// editor's grid matches the two by two campfire grid.
		SetGrid("Windows/RecipeEditor/Grid", 3, 3);
		NGuiListEditableRecipes editor = Find("Windows/RecipeEditor/List").GetComponent<NGuiListEditableRecipes>();
		editor.InvGridCraftingGrid = Find("Windows/RecipeEditor/Grid").transform;
		editor.InvGridCraftedItemGrid = Find("Windows/RecipeEditor/Output").transform;
		editor.edtCraftTime = Find("Windows/RecipeEditor/edtCraftTime").transform;
		editor.edtLearnExp = Find("Windows/RecipeEditor/edtLearnExp").transform;
		editor.edtCraftExp = Find("Windows/RecipeEditor/edtCraftExp").transform;
		editor.BtnSave = Find("Windows/RecipeEditor/btnSave").transform;
	}
}
