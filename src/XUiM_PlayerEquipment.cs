/// <summary>What the player wears; each change is told through HandleRefreshEquipment.</summary>
public class XUiM_PlayerEquipment
{
	public static event System.Action HandleRefreshEquipment;

	/// <summary>Wears the stack in the slot its item is made for; gives back what was worn there, or the stack itself if it is not worn.</summary>
	public ItemStack PickupItem(ItemStack _stack)
	{
		int slot = ItemClass.GetForId(_stack.itemValue.type).EquipSlot;
		return slot < 0 ? _stack : Wear(slot, _stack);
	}

	/// <summary>Puts the stack into the equipment slot; gives back what was worn there.</summary>
	public ItemStack Wear(int _slot, ItemStack _stack)
	{
		ItemStack[] equipment = XUiM_Player.GetPlayer(-1).equipment;
		ItemStack old = equipment[_slot];
		equipment[_slot] = _stack;
		if (HandleRefreshEquipment != null)
		{
			HandleRefreshEquipment();
		}
		return old;
	}
}
