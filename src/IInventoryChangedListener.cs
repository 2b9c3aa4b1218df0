/// <summary>Told when an inventory's slots change.</summary>
public interface IInventoryChangedListener
{
	void OnInventoryChanged(Inventory _inventory);
}
