using UnityEngine;

/// <summary>The count input of a count level: typed counts are kept between the level's least and most; it is off (no collider) when the level says so.</summary>
public class NGUIContextMenuItemCountInput : NGUIContextMenuItem
{
	private UIInput input;

	public override void Init(ContextMenuLevel _level, ContextMenuItemMetaData _metaData)
	{
		base.Init(_level, _metaData);
		NGUIItemContextMenuLevelCountInput countLevel = (NGUIItemContextMenuLevelCountInput)_level;
		input = gameObject.AddComponent<UIInput>();
		input.value = countLevel.GetStartInputCount().ToString();
		GetComponent<UILabel>().text = countLevel.GetMinInputCount() + ".." + countLevel.GetMaxInputCount();
		GetComponent<Collider>().enabled = !countLevel.IsInputDisabled();
		input.onSubmit.Add(new EventDelegate(onSubmit));
	}

	public int GetCount()
	{
		return int.Parse(input.value);
	}

	private void onSubmit()
	{
		NGUIItemContextMenuLevelCountInput countLevel = (NGUIItemContextMenuLevelCountInput)level;
		int.TryParse(input.value, out int count);
		input.value = Mathf.Clamp(count, countLevel.GetMinInputCount(), countLevel.GetMaxInputCount()).ToString();
	}
}
