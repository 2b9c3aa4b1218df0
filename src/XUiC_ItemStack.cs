/// <summary>
/// One slot: its label shows the count and the item's name; pressing it swaps its stack with the
/// stack in the player's hand (drag and drop), and each change is told through SlotChangedEvent.
/// </summary>
public class XUiC_ItemStack : XUiController
{
	private ItemStack itemStack = ItemStack.Empty;

	public int SlotNumber;

	public event XUiEvent_SlotChangedEventHandler SlotChangedEvent;

	public ItemStack ItemStack
	{
		get { return itemStack; }
		set
		{
			itemStack = value;
			((XUiV_Label)ViewComponent).Text = value.IsEmpty() ? "" : value.count + " " + ItemClass.GetForId(value.itemValue.type).Name;
			if (SlotChangedEvent != null)
			{
				SlotChangedEvent(SlotNumber, value);
			}
		}
	}

	public override void Init()
	{
		base.Init();
		SlotNumber = parent.children.IndexOf(this);
		OnPress += (_sender, _e) => Pick();
	}

	protected virtual void Pick()
	{
		ItemStack held = XUiC_DragAndDropWindow.CurrentStack;
		XUiC_DragAndDropWindow.CurrentStack = ItemStack;
		ItemStack = held;
	}
}
