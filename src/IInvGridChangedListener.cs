/// <summary>Told when a stack is put into, or taken out of, an inventory grid's slot.</summary>
public interface IInvGridChangedListener
{
	void OnInvGridItemRemoved(NGuiInvGrid _invGrid, int _idx, ItemStack _itemStack);

	void OnInvGridItemAdded(NGuiInvGrid _invGrid, int _idx, ItemStack _itemStack);
}
