using UnityEngine;

/// <summary>An item of a context menu level: a label, made with the level and its meta data.</summary>
public class NGUIContextMenuItem : MonoBehaviour
{
	protected ContextMenuLevel level;

	public virtual void Init(ContextMenuLevel _level, ContextMenuItemMetaData _metaData)
	{
		level = _level;
		gameObject.AddComponent<UILabel>();
		gameObject.AddComponent<BoxCollider>();
	}
}
