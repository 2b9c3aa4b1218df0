using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level of the item context menu: on Open it makes a child object for each of its menu items
/// (Item0, Item1...; with a header first, showing the item's name) and sizes them.
/// </summary>
public class ContextMenuLevel : MonoBehaviour
{
	/// <summary>A menu item: its component type and what it is made with.</summary>
	public class ContextMenuItemData
	{
		public Type type;

		public ContextMenuItemMetaData metaData;

		public ContextMenuItemData(Type _type, ContextMenuItemMetaData _metaData)
		{
			type = _type;
			metaData = _metaData;
		}
	}

	private const int cItemWidth = 120;

	private const int cMaxItemWidth = 100;

	public NGUIItemContextMenuManager contextMenuManager;

	/// <summary>The width the items are laid out with.</summary>
	public int itemWidth;

	public void Open(NGUIItemContextMenuManager _manager)
	{
		contextMenuManager = _manager;
		foreach (Transform child in transform)
		{
			Destroy(child.gameObject);
		}
		itemWidth = (IgnoreItemSizeMaxLimits() ? cItemWidth : Mathf.Min(cItemWidth, cMaxItemWidth)) + GetMenuItemExtraWidth();
		if (UseHeader())
		{
			GameObject header = new GameObject("Header");
			header.transform.SetParent(transform, false);
			header.AddComponent<UILabel>().text = ItemClass.GetForId(contextMenuManager.GetItemStack().itemValue.type).GetLocalizedItemName();
		}
		List<ContextMenuItemData> items = GetMenuItems();
		for (int i = 0; i < items.Count; i++)
		{
			GameObject go = new GameObject("Item" + i);
			go.transform.SetParent(transform, false);
			((NGUIContextMenuItem)go.AddComponent(items[i].type)).Init(this, items[i].metaData);
		}
	}

	protected virtual List<ContextMenuItemData> GetMenuItems()
	{
		return new List<ContextMenuItemData>();
	}

	protected virtual bool UseHeader()
	{
		return true;
	}

	protected virtual bool IgnoreItemSizeMaxLimits()
	{
		return false;
	}

	protected virtual int GetMenuItemExtraWidth()
	{
		return 0;
	}
}
