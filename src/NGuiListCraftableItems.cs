using System.Collections.Generic;
using UnityEngine;

/// <summary>The workbench's list of the recipes that the bag and toolbelt hold the ingredients of, their names in its label.</summary>
public class NGuiListCraftableItems : MonoBehaviour
{
	public Transform InvGridBag;

	public Transform InvGridQuickAccess;

	protected void OnEnable()
	{
		RefreshCraftableItems();
	}

	public void RefreshCraftableItems()
	{
		List<ItemStack> carried = new List<ItemStack>();
		foreach (Transform t in new[] { InvGridBag, InvGridQuickAccess })
		{
			ItemStack[] stacks = t == null ? null : t.GetComponent<NGuiInvGrid>().GetItemStack();
			carried.AddRange(stacks == null ? new ItemStack[0] : ItemStack.Clone(stacks));
		}
		List<string> names = new List<string>();
		foreach (Recipe recipe in CraftingManager.GetRecipes())
		{
			if (!recipe.wildcardForgeCategory && recipe.RemoveRecipeFromItemStack(ItemStack.Clone(carried.ToArray()), 1) == 1)
			{
				names.Add(Localization.Get(recipe.GetName()));
			}
		}
		GetComponent<UILabel>().text = string.Join(", ", names);
	}

	/// <summary>Marks the recipe crafted.</summary>
	public void AddRecipe(Recipe _recipe)
	{
		CraftingManager.AlreadyCraftedList.Add(_recipe.GetName());
	}

	/// <summary>The first craft of a recipe gives its unlock experience.</summary>
	public void UnlockRecipe(Recipe _recipe)
	{
		GameManager.Instance.World.GetLocalPlayer().AddExp(_recipe.unlockExpGain);
	}
}
