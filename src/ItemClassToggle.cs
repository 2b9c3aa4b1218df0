/// <summary>
/// Flips an item's activated flag by writing back the negation of its current state.
/// </summary>
public class ItemClassToggle : ItemClassActivatable
{
	public ItemClassToggle()
	{
	}

	public void Toggle(ref ItemValue _item)
	{
		SetActivated(ref _item, !IsActivated(_item));
	}
}
