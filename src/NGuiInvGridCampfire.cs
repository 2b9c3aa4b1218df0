/// <summary>A grid of the campfire: what is cooked in it (or, as the utensil grid, the utensil), and the recipe picked to cook.</summary>
public class NGuiInvGridCampfire : NGuiInvGrid
{
	private Recipe selectedRecipe;

	public void SetInput(ItemStack[] _items)
	{
		SetContent(_items);
	}

	public void SetSelectedRecipe(Recipe _recipe)
	{
		selectedRecipe = _recipe;
	}

	public Recipe GetCraftableRecipe()
	{
		return selectedRecipe;
	}
}
