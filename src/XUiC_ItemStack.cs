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
			((XUiV_Label)ViewComponent).Text = GetLabel(value);
			if (SlotChangedEvent != null)
			{
				SlotChangedEvent(SlotNumber, value);
			}
		}
	}

	/// <summary>What a slot shows of a stack: its count and item name, nothing when empty.</summary>
	public static string GetLabel(ItemStack _stack)
	{
		return _stack.IsEmpty() ? "" : _stack.count + " " + ItemClass.GetForId(_stack.itemValue.type).Name;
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
