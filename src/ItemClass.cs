/// <summary>A kind of item, with its data.</summary>
public class ItemClass
{
	/// <summary>How the item is held: an index into the animation gun-joint offsets.</summary>
	public DataItem<int> HoldType = new DataItem<int>();
}
