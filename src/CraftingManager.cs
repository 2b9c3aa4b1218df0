using System.Collections.Generic;

/// <summary>The recipes loaded at start, and the names of the recipes the player has crafted.</summary>
public static class CraftingManager
{
	public static readonly HashSet<string> AlreadyCraftedList = new HashSet<string>();

	private static readonly List<Recipe> recipes = new List<Recipe>();

	public static void ClearAllRecipes()
	{
		recipes.Clear();
	}

	public static void AddRecipe(Recipe _recipe)
	{
		recipes.Add(_recipe);
	}

	public static List<Recipe> GetRecipes()
	{
		return recipes;
	}

	/// <summary>
	/// The recipe the grid makes, and how often: a recipe whose ingredients the grid holds, and
	/// nothing else; else a scrap recipe whose forge category all the grid's items are made of.
	/// </summary>
	public static Recipe GetCraftableRecipe(CraftingGrid _grid, out int _count)
	{
		_count = 0;
		Recipe recipe = recipes.Find(r => !r.wildcardForgeCategory && _grid.CanCraft(r));
		if (recipe != null)
		{
			_count = _grid.CraftCount(recipe);
			return recipe;
		}
		return recipes.Find(r => r.wildcardForgeCategory && _grid.HoldsOnly(ItemClass.GetForId(r.itemValueType).MadeOfMaterial.ForgeCategory));
	}

	/// <summary>The first recipe that makes this item of parts.</summary>
	public static Recipe GetFirstWeaponPartRecipe(ItemValue _itemValue)
	{
		return recipes.Find(r => r.itemValueType == _itemValue.type && ItemClass.GetForId(r.itemValueType).HasParts);
	}

	/// <summary>The first recipe of this item that may be undone into its ingredients.</summary>
	public static Recipe GetFirstScrapableRecipe(ItemValue _itemValue)
	{
		return recipes.Find(r => r.scrapable && r.itemValueType == _itemValue.type);
	}
}
