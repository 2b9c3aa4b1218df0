/// <summary>What a context menu item is made with: a count, and its text, icon, tooltip and user data.</summary>
public struct ContextMenuItemMetaData
{
	public int count;

	public string text;

	public string icon;

	public string tooltip;

	public object userData;

	public ContextMenuItemMetaData(int _count, string _text, string _icon, string _tooltip, object _userData)
	{
		count = _count;
		text = _text;
		icon = _icon;
		tooltip = _tooltip;
		userData = _userData;
	}
}
