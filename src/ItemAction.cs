/// <summary>What an item does when used.</summary>
public class ItemAction
{
}
