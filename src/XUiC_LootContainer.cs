/// <summary>The loot window's grid: its slots show the container's items.</summary>
public class XUiC_LootContainer : XUiController
{
	public void SetSlots(TileEntityLootContainer _te, ItemStack[] _stacks)
	{
		XUiController[] slots = GetChildrenByType<XUiC_ItemStack>();
		for (int i = 0; i < slots.Length; i++)
		{
			((XUiC_ItemStack)slots[i]).ItemStack = i < _stacks.Length ? _stacks[i] : ItemStack.Empty;
		}
	}
}
