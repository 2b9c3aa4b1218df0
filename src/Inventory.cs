using System.Collections.Generic;

/// <summary>Slots of item stacks that an entity carries (a player's toolbelt, or bag), and the item held.</summary>
public class Inventory
{
	public ItemClass holdingItem;

	private readonly ItemStack[] slots;

	private readonly List<IInventoryChangedListener> listeners = new List<IInventoryChangedListener>();

	public Inventory() : this(0)
	{
	}

	public Inventory(int _slotCount)
	{
		slots = ItemStack.CreateArray(_slotCount);
	}

	public void AddChangeListener(IInventoryChangedListener _listener)
	{
		listeners.Add(_listener);
	}

	public void RemoveChangeListener(IInventoryChangedListener _listener)
	{
		listeners.Remove(_listener);
	}

	public ItemStack GetItem(int _idx)
	{
		return slots[_idx];
	}

	public ItemStack[] GetSlots()
	{
		return slots;
	}

	public ItemStack[] CloneItemStack()
	{
		return ItemStack.Clone(slots);
	}

	public void SetItem(int _idx, ItemValue _itemValue, int _count)
	{
		SetItem(_idx, new ItemStack(_itemValue, _count));
	}

	public void SetItem(int _idx, ItemStack _itemStack)
	{
		slots[_idx] = _itemStack.Clone();
		foreach (IInventoryChangedListener listener in listeners.ToArray())
		{
			listener.OnInventoryChanged(this);
		}
	}

	/// <summary>Whether the whole stack fits: onto stacks of its kind, then into empty slots.</summary>
	public bool CanTakeItem(ItemStack _itemStack)
	{
		return AddToSlots(ItemStack.Clone(slots), _itemStack.Clone());
	}

	/// <summary>Adds all of the stack, or nothing where it does not fit whole.</summary>
	public bool AddItem(ItemStack _itemStack)
	{
		ItemStack[] copy = ItemStack.Clone(slots);
		if (!AddToSlots(copy, _itemStack.Clone()))
		{
			return false;
		}
		for (int i = 0; i < copy.Length; i++)
		{
			if (!copy[i].Equals(slots[i]))
			{
				SetItem(i, copy[i]);
			}
		}
		return true;
	}

	/// <summary>
	/// Puts the stack into the slots, first onto stacks of its kind up to the stack size, then
	/// into empty slots; what does not fit stays in the stack (cleared when all went in).
	/// </summary>
	public static bool AddToSlots(ItemStack[] _slots, ItemStack _itemStack)
	{
		int max = ItemClass.GetForId(_itemStack.itemValue.type).Stacknumber.Value;
		for (int pass = 0; pass < 2 && !_itemStack.IsEmpty(); pass++)
		{
			for (int i = 0; i < _slots.Length && !_itemStack.IsEmpty(); i++)
			{
				int n;
				if (pass == 0 && !_slots[i].IsEmpty() && _slots[i].CanStackWith(_itemStack))
				{
					n = System.Math.Min(_itemStack.count, max - _slots[i].count);
					_slots[i].count += System.Math.Max(n, 0);
				}
				else if (pass == 1 && _slots[i].IsEmpty())
				{
					n = System.Math.Min(_itemStack.count, max);
					_slots[i] = new ItemStack(_itemStack.itemValue.Clone(), n);
				}
				else
				{
					continue;
				}
				_itemStack.count -= System.Math.Max(n, 0);
			}
		}
		if (_itemStack.IsEmpty())
		{
			_itemStack.Clear();
			return true;
		}
		return false;
	}
}
