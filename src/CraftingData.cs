/// <summary>A crafting grid's state, kept while its window is away.</summary>
public class CraftingData
{
	public ItemStack[] items;

	public ItemStack[] outputItems;

	public Recipe currentRecipeToCraft;

	public Recipe lastRecipeToCraft;

	public float currentRecipeTimer;

	public int totalLeftToCraft;

	public ulong lastWorldTick;

	public ulong savedWorldTick;

	public bool isCrafting;

	public bool isItemPlacedByUser;

	public ItemValue repairedItem;

	public NGuiInvGridCrafting.BreakdownType breakDownType;
}
