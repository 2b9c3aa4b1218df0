/// <summary>The stack the player drags with the mouse; item is the one dragged now, null while the hand is empty.</summary>
public class NGuiDragAndDropItemRoot
{
	public static NGuiDragAndDropItemRoot item;

	private readonly ItemStack itemStack;

	public NGuiDragAndDropItemRoot(ItemStack _itemStack)
	{
		itemStack = _itemStack;
	}

	public ItemStack GetItemStack()
	{
		return itemStack;
	}
}
