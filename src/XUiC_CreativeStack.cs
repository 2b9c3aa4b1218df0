/// <summary>A creative cell: pressing it gives the player a copy of its stack, straight into the bag with SimpleClick, else into the hand.</summary>
public class XUiC_CreativeStack : XUiC_ItemStack
{
	public bool SimpleClick;

	protected override void Pick()
	{
		if (ItemStack.IsEmpty())
		{
			return;
		}
		if (SimpleClick)
		{
			XUiM_Player.GetPlayer(-1).bag.AddItem(ItemStack.Clone());
		}
		else
		{
			XUiC_DragAndDropWindow.CurrentStack = ItemStack.Clone();
		}
	}
}
