/// <summary>
/// Signature of XUiC_ItemStack.SlotChangedEvent: the slot's index under its parent, and its new
/// stack.
/// </summary>
public delegate void XUiEvent_SlotChangedEventHandler(int _slotNumber, ItemStack _stack);
