/// <summary>
/// An ItemClass subtype with no members of its own; ItemClassToggle derives from it.
/// </summary>
public class ItemClassActivatable : ItemClass
{
	public ItemClassActivatable()
	{
	}
}
