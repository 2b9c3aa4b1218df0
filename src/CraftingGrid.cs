/// <summary>The stacks of a crafting grid (col by row), read and changed in place.</summary>
public class CraftingGrid
{
	private readonly ItemStack[] items;

	private readonly int col;

	private readonly int row;

	public CraftingGrid(ItemStack[] _items, int _col, int _row)
	{
		items = _items;
		col = _col;
		row = _row;
	}

	/// <summary>Whether the grid holds the recipe's ingredients once, and nothing else.</summary>
	public bool CanCraft(Recipe _recipe)
	{
		foreach (ItemStack stack in items)
		{
			if (!stack.IsEmpty() && !_recipe.ingredients.Exists(i => i.itemValue.type == stack.itemValue.type))
			{
				return false;
			}
		}
		return _recipe.RemoveRecipeFromItemStack(ItemStack.Clone(items), 1) == 1;
	}

	/// <summary>How often the grid's stacks make the recipe.</summary>
	public int CraftCount(Recipe _recipe)
	{
		return _recipe.RemoveRecipeFromItemStack(ItemStack.Clone(items), -1);
	}

	/// <summary>Whether every item in the grid is made of the forge category (and there is one).</summary>
	public bool HoldsOnly(string _forgeCategory)
	{
		bool any = false;
		foreach (ItemStack stack in items)
		{
			if (!stack.IsEmpty())
			{
				any = true;
				if (ItemClass.GetForId(stack.itemValue.type).MadeOfMaterial.ForgeCategory != _forgeCategory)
				{
					return false;
				}
			}
		}
		return any;
	}

	/// <summary>Takes the recipe's ingredients out, _count times.</summary>
	public void Remove(Recipe _recipe, int _count)
	{
		foreach (ItemStack ingredient in _recipe.ingredients)
		{
			Take(items, ingredient.itemValue.type, ingredient.count * _count);
		}
	}

	/// <summary>Lays the recipe's ingredients, _count times each, into the empty slots.</summary>
	public void Add(Recipe _recipe, int _count)
	{
		foreach (ItemStack ingredient in _recipe.ingredients)
		{
			int i = System.Array.FindIndex(items, s => s.IsEmpty());
			if (i >= 0 && ingredient.count > 0)
			{
				items[i] = new ItemStack(ingredient.itemValue.Clone(), ingredient.count * _count);
			}
		}
	}

	public static int CountOf(ItemStack[] _items, int _type)
	{
		int n = 0;
		foreach (ItemStack stack in _items)
		{
			n += !stack.IsEmpty() && stack.itemValue.type == _type ? stack.count : 0;
		}
		return n;
	}

	/// <summary>Takes _count of the type out of the stacks, emptying the stacks used up.</summary>
	public static void Take(ItemStack[] _items, int _type, int _count)
	{
		for (int i = 0; i < _items.Length && _count > 0; i++)
		{
			if (!_items[i].IsEmpty() && _items[i].itemValue.type == _type)
			{
				int n = System.Math.Min(_count, _items[i].count);
				_items[i].count -= n;
				_count -= n;
				if (_items[i].count == 0)
				{
					_items[i] = ItemStack.Empty.Clone();
				}
			}
		}
	}
}
