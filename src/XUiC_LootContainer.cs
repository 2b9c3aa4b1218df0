/// <summary>The loot window's grid: its slots show the container's items, and a change of a slot changes the container's items.</summary>
public class XUiC_LootContainer : XUiController
{
	private TileEntityLootContainer tileEntity;

	public override void Init()
	{
		base.Init();
		foreach (XUiController slot in GetChildrenByType<XUiC_ItemStack>())
		{
			((XUiC_ItemStack)slot).SlotChangedEvent += slotChanged;
		}
	}

	/// <summary>Shows the container's slots (and no others) with its stacks.</summary>
	public void SetSlots(TileEntityLootContainer _te, ItemStack[] _stacks)
	{
		tileEntity = null;
		Vector2i size = _te.GetContainerSize();
		XUiController[] slots = GetChildrenByType<XUiC_ItemStack>();
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].ViewComponent.IsVisible = i < size.x * size.y;
			((XUiC_ItemStack)slots[i]).ItemStack = i < _stacks.Length ? _stacks[i] : ItemStack.Empty;
		}
		tileEntity = _te;
	}

	private void slotChanged(int _slotNumber, ItemStack _stack)
	{
		if (tileEntity != null)
		{
			tileEntity.GetItems()[_slotNumber] = _stack;
			tileEntity.SetModified();
		}
	}
}
