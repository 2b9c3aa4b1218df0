using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A grid of item slots (col by row a page) under its "GridPanel/UIGrid" child, each slot a label
/// showing its stack. The player's drag and drop puts stacks in (DropItemStack) and takes them
/// out (PickUpItemStack), and the grid tells its change listeners.
/// </summary>
public class NGuiInvGrid : MonoBehaviour
{
	public int col = 1;

	public int row = 1;

	public Transform grid;

	public UIGrid uiGrid;

	/// <summary>Whether a stack dropped on another kind's stack takes its place (else the drop is refused).</summary>
	public bool IsExchangeable = true;

	protected ItemStack[] items;

	private readonly List<IInvGridChangedListener> listeners = new List<IInvGridChangedListener>();

	private int page;

	protected virtual void Awake()
	{
		grid = transform.Find("GridPanel/UIGrid");
		uiGrid = grid.GetComponent<UIGrid>();
		items = ItemStack.CreateArray(col * row);
		createSlots();
	}

	/// <summary>Makes a slot object with its label for each cell of a page.</summary>
	protected virtual void createSlots()
	{
		for (int i = 0; i < col * row; i++)
		{
			GameObject slot = new GameObject("Slot" + i);
			slot.transform.SetParent(grid, false);
			slot.AddComponent<UILabel>();
		}
		UpdateContent();
	}

	public ItemStack[] GetItemStack()
	{
		return items;
	}

	public void SetContent(ItemStack[] _items)
	{
		SetContent(_items, true);
	}

	public virtual void SetContent(ItemStack[] _items, bool _bResetPage)
	{
		items = _items;
		if (_bResetPage)
		{
			page = 0;
		}
		UpdateContent();
	}

	/// <summary>Shows the stacks of the page in its slots.</summary>
	public virtual void UpdateContent()
	{
		for (int i = 0; i < col * row && grid != null && i < grid.childCount; i++)
		{
			int idx = page * col * row + i;
			grid.GetChild(i).GetComponent<UILabel>().text = idx < items.Length ? items[idx].ToString() : "";
		}
	}

	public bool IsItemStackEmpty()
	{
		return System.Array.TrueForAll(items, s => s.IsEmpty());
	}

	public void ClearItemStack()
	{
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = ItemStack.Empty.Clone();
		}
	}

	public int GetPage()
	{
		return page;
	}

	/// <summary>Shows page _page, if the grid has it.</summary>
	public void SetPage(int _page)
	{
		if (_page >= 0 && _page * col * row < items.Length)
		{
			page = _page;
			UpdateContent();
		}
	}

	public void AddChangeListener(IInvGridChangedListener _listener)
	{
		listeners.Add(_listener);
	}

	public virtual void OnItemAdded(int _idx, ItemStack _itemStack)
	{
		foreach (IInvGridChangedListener listener in listeners.ToArray())
		{
			listener.OnInvGridItemAdded(this, _idx, _itemStack);
		}
		UpdateContent();
	}

	public virtual void OnItemRemoved(int _idx)
	{
		foreach (IInvGridChangedListener listener in listeners.ToArray())
		{
			listener.OnInvGridItemRemoved(this, _idx, items[_idx]);
		}
		UpdateContent();
	}

	public virtual void OnItemCountChanged(int _idx, int _count)
	{
		UpdateContent();
	}

	public virtual bool IsDropEnabled()
	{
		return true;
	}

	public virtual bool IsDragEnabled()
	{
		return true;
	}

	/// <summary>Whether a right-click picks up one item of a slot (else half of it).</summary>
	public virtual bool IsRMBPickupSingleItem()
	{
		return false;
	}

	/// <summary>Whether the slots hold more than an item's stack size.</summary>
	public virtual bool IgnoreStackLimits()
	{
		return false;
	}

	public virtual bool CanSplitStack()
	{
		return true;
	}

	/// <summary>
	/// The player drops a stack on a slot of the page shown: into an empty slot, onto a stack of
	/// its kind up to the stack size unless the grid ignores stack limits (the slot's stack is
	/// added again), or in place of another stack, which is picked up. Returns what the player
	/// holds afterwards, which an accepted drop leaves in the drag-and-drop root.
	/// </summary>
	public ItemStack DropItemStack(int _slot, ItemStack _itemStack)
	{
		int idx = page * col * row + _slot;
		if (!IsDropEnabled() || _slot >= col * row || idx >= items.Length)
		{
			return _itemStack;
		}
		ItemStack there = items[idx];
		if (!there.IsEmpty() && there.CanStackWith(_itemStack))
		{
			int n = IgnoreStackLimits() ? _itemStack.count : Mathf.Clamp(ItemClass.GetForId(there.itemValue.type).Stacknumber.Value - there.count, 0, _itemStack.count);
			there.count += n;
			_itemStack.count -= n;
			ItemStack rest = hold(_itemStack.IsEmpty() ? ItemStack.Empty.Clone() : _itemStack);
			OnItemAdded(idx, there);
			return rest;
		}
		if (!there.IsEmpty() && !IsExchangeable)
		{
			return _itemStack;
		}
		hold(there);
		if (!there.IsEmpty())
		{
			items[idx] = ItemStack.Empty.Clone();
			OnItemRemoved(idx);
		}
		items[idx] = _itemStack;
		OnItemAdded(idx, _itemStack);
		return there;
	}

	/// <summary>The player picks up the stack of a slot of the page shown; returns it (empty if none, or dragging is off).</summary>
	public ItemStack PickUpItemStack(int _slot)
	{
		int idx = page * col * row + _slot;
		if (!IsDragEnabled() || _slot >= col * row || idx >= items.Length || items[idx].IsEmpty())
		{
			return ItemStack.Empty.Clone();
		}
		ItemStack taken = hold(items[idx]);
		items[idx] = ItemStack.Empty.Clone();
		OnItemRemoved(idx);
		return taken;
	}

	/// <summary>The stack is now in the player's hand: the drag-and-drop root holds it (none when it is empty).</summary>
	private static ItemStack hold(ItemStack _stack)
	{
		NGuiDragAndDropItemRoot.item = _stack.IsEmpty() ? null : new NGuiDragAndDropItemRoot(_stack);
		return _stack;
	}

	/// <summary>
	/// Moves the stack into the bag grid's stacks, then the belt grid's, without showing them (the
	/// caller updates them); what does not fit stays in the stack. True when all went in.
	/// </summary>
	public static bool TransferItemStackToBagAndBeltNoUpdate(NGuiInvGrid _bag, NGuiInvGrid _belt, ref ItemStack _itemStack)
	{
		return Inventory.AddToSlots(_bag.items, _itemStack) || Inventory.AddToSlots(_belt.items, _itemStack);
	}

	/// <summary>Moves the stack into the given bag and belt stacks (where null: the grids' own), without showing them; true when all went in.</summary>
	public static bool TransferItemStackToBagAndBeltNoUpdate(NGuiInvGrid _bag, NGuiInvGrid _belt, ref ItemStack _itemStack, ItemStack[] _bagItems, ItemStack[] _beltItems)
	{
		return Inventory.AddToSlots(_bagItems ?? _bag.items, _itemStack) || Inventory.AddToSlots(_beltItems ?? _belt.items, _itemStack);
	}

	/// <summary>Adds the whole stack to the slots (onto stacks of its kind, then into empty ones), or nothing if it does not fit.</summary>
	public bool AddItemStackAllOrNone(ItemStack _itemStack)
	{
		ItemStack[] copy = ItemStack.Clone(items);
		if (!Inventory.AddToSlots(copy, _itemStack.Clone()))
		{
			return false;
		}
		System.Array.Copy(copy, items, items.Length);
		return true;
	}

	/// <summary>Adds what fits of the stack to the slots, without showing them.</summary>
	public void AddItemStackNoUpdate(ItemStack _itemStack)
	{
		Inventory.AddToSlots(items, _itemStack);
	}
}
