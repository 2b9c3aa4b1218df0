using System.Collections.Generic;

/// <summary>
/// What count of an item (itemValueType) its ingredients make, in how many seconds, where, and
/// the experience it gives; a scrap recipe (wildcardForgeCategory) takes any items made of the
/// output's forge category.
/// </summary>
public class Recipe
{
	public int itemValueType;

	public int count = 1;

	public float craftingTime;

	public int craftExpGain;

	public int unlockExpGain;

	public List<ItemStack> ingredients = new List<ItemStack>();

	public bool wildcardForgeCategory;

	public bool scrapable;

	public string craftingArea = string.Empty;

	public int craftingToolType;

	public string GetName()
	{
		return ItemClass.GetForId(itemValueType).GetItemName();
	}

	/// <summary>The output's icon: the sprite named after the item.</summary>
	public string GetIcon()
	{
		return GetName();
	}

	public void AddIngredient(ItemValue _itemValue, int _count)
	{
		ingredients.Add(new ItemStack(_itemValue, _count));
	}

	/// <summary>
	/// Takes the ingredients out of the stacks as often as they hold them (at most _max times;
	/// -1: no limit) and returns how often. An ingredient of count 0 (an attachment) is optional.
	/// </summary>
	public int RemoveRecipeFromItemStack(ItemStack[] _itemStacks, int _max)
	{
		int made = 0;
		while ((_max < 0 || made < _max) && ingredients.Exists(i => i.count > 0))
		{
			foreach (ItemStack ingredient in ingredients)
			{
				if (CraftingGrid.CountOf(_itemStacks, ingredient.itemValue.type) < ingredient.count)
				{
					return made;
				}
			}
			foreach (ItemStack ingredient in ingredients)
			{
				CraftingGrid.Take(_itemStacks, ingredient.itemValue.type, ingredient.count);
			}
			made++;
		}
		return made;
	}
}
