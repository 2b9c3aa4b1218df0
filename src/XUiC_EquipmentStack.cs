/// <summary>An equipment slot of the player: it shows what the player wears there, and a stack dropped on it is worn if it fits the slot.</summary>
public class XUiC_EquipmentStack : XUiC_ItemStack
{
	public ItemValue ItemValue
	{
		get { return ItemStack.itemValue; }
	}

	public override void Init()
	{
		base.Init();
		XUiM_PlayerEquipment.HandleRefreshEquipment += refresh;
	}

	public override void OnOpen()
	{
		base.OnOpen();
		refresh();
	}

	private void refresh()
	{
		EntityPlayer player = XUiM_Player.GetPlayer(-1);
		if (player != null)
		{
			ItemStack = player.equipment[SlotNumber];
		}
	}

	protected override void Pick()
	{
		ItemStack held = XUiC_DragAndDropWindow.CurrentStack;
		if (held.IsEmpty() || ItemClass.GetForId(held.itemValue.type).EquipSlot == SlotNumber)
		{
			XUiC_DragAndDropWindow.CurrentStack = XUi.Instance.PlayerEquipment.Wear(SlotNumber, held);
		}
	}
}
