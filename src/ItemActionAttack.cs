/// <summary>An attack with the item; a weapon names the items it loads as ammunition.</summary>
public class ItemActionAttack : ItemAction
{
	public string[] MagazineItemNames = new string[0];
}
