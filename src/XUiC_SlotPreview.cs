/// <summary>
/// Shows each "slot" texture only while the item stack at the same index in the parent is empty;
/// OnOpen syncs every slot and subscribes to changes, and OnClose unsubscribes so handlers do not
/// pile up across openings.
/// </summary>
public class XUiC_SlotPreview : XUiController
{
	private XUiController[] textures;
	private XUiController[] slots;

	public override void Init()
	{
		base.Init();
		this.textures = this.GetChildrenById("slot");
		this.slots = this.parent.GetChildrenByType<XUiC_ItemStack>();
	}

	public override void OnOpen()
	{
		for (int i = 0; i < this.slots.Length; i++) {
			this.slotChanged(i, ((XUiC_ItemStack)this.slots [i]).ItemStack);
			((XUiC_ItemStack)this.slots[i]).SlotChangedEvent += this.slotChanged;
		}
	}

	public override void OnClose()
	{
		for (int i = 0; i < this.slots.Length; i++) {
			((XUiC_ItemStack)this.slots[i]).SlotChangedEvent -= this.slotChanged;
		}
	}

	private void slotChanged(int _idx, ItemStack _itemStack)
	{
		this.textures[_idx].ViewComponent.IsVisible = _itemStack.IsEmpty();
	}
}
