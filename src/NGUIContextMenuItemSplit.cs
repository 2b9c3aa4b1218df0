/// <summary>The split button of the split level: a click splits off the count typed in the level's count input.</summary>
public class NGUIContextMenuItemSplit : NGUIContextMenuItem
{
	public override void Init(ContextMenuLevel _level, ContextMenuItemMetaData _metaData)
	{
		base.Init(_level, _metaData);
		GetComponent<UILabel>().text = Localization.Get("lblSplit");
		GetComponent<UnityEngine.Collider>().enabled = !((NGUIItemContextMenuLevelCountInput)_level).IsInputDisabled();
	}

	protected void OnClick()
	{
		level.contextMenuManager.SplitItemStack(level.GetComponentInChildren<NGUIContextMenuItemCountInput>().GetCount());
	}
}
