using UnityEngine;

/// <summary>
/// The item context menu (the ContextMenu window): opened on a stack of a grid, it shows its level
/// for that stack; splitting takes a count off the stack into a free slot of the same grid.
/// </summary>
public class NGUIItemContextMenuManager : MonoBehaviour
{
	private NGuiInvGrid grid;

	private int idx;

	/// <summary>The player right-clicks a slot of the page the grid shows: a stack that the grid lets split opens the menu.</summary>
	public void Open(NGuiInvGrid _grid, int _slot)
	{
		int i = _grid.GetPage() * _grid.col * _grid.row + _slot;
		if (!_grid.CanSplitStack() || i >= _grid.GetItemStack().Length || _grid.GetItemStack()[i].IsEmpty())
		{
			return;
		}
		grid = _grid;
		idx = i;
		NGUIWindowManager.Instance.Open(EnumNGUIWindow.ContextMenu);
		GetComponentInChildren<ContextMenuLevel>().Open(this);
	}

	public ItemStack GetItemStack()
	{
		return grid.GetItemStack()[idx];
	}

	/// <summary>Moves _count of the stack into the grid's first free slot, if it has one, and closes the menu.</summary>
	public void SplitItemStack(int _count)
	{
		ItemStack[] items = grid.GetItemStack();
		int free = System.Array.FindIndex(items, s => s.IsEmpty());
		if (free >= 0)
		{
			items[idx].count -= _count;
			items[free] = new ItemStack(items[idx].itemValue.Clone(), _count);
			grid.OnItemAdded(free, items[free]);
		}
		NGUIWindowManager.Instance.Close(EnumNGUIWindow.ContextMenu);
	}
}
