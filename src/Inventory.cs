/// <summary>An entity's held and carried items.</summary>
public class Inventory
{
	public ItemClass holdingItem;
}
