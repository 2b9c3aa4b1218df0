/// <summary>A context menu level with a count input: the count starts at, and is kept within, what the level allows.</summary>
public class NGUIItemContextMenuLevelCountInput : ContextMenuLevel
{
	public virtual bool IsInputDisabled()
	{
		return false;
	}

	public virtual int GetStartInputCount()
	{
		return GetMinInputCount();
	}

	public virtual int GetMinInputCount()
	{
		return 1;
	}

	public virtual int GetMaxInputCount()
	{
		return contextMenuManager.GetItemStack().count;
	}
}
