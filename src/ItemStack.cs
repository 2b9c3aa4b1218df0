/// <summary>A number of one item in a slot; an empty stack holds ItemValue.None.</summary>
public class ItemStack
{
	public static readonly ItemStack Empty = new ItemStack(ItemValue.None, 0);

	public ItemValue itemValue;

	public int count;

	public ItemStack(ItemValue _itemValue, int _count)
	{
		itemValue = _itemValue;
		count = _count;
	}

	public bool IsEmpty()
	{
		return count <= 0 || itemValue.IsEmpty();
	}

	public ItemStack Clone()
	{
		return new ItemStack(itemValue.Clone(), count);
	}

	public void Clear()
	{
		itemValue = ItemValue.None.Clone();
		count = 0;
	}

	/// <summary>Whether the other stack is of the same item and the item stacks at all.</summary>
	public bool CanStackWith(ItemStack _other)
	{
		return itemValue.type == _other.itemValue.type && ItemClass.GetForId(itemValue.type).CanStack();
	}

	public override bool Equals(object _obj)
	{
		return _obj is ItemStack other && other.count == count && other.itemValue.Equals(itemValue);
	}

	public override int GetHashCode()
	{
		return itemValue.GetHashCode() * 31 + count;
	}

	public override string ToString()
	{
		return IsEmpty() ? "" : count + " " + itemValue;
	}

	public static ItemStack[] Clone(ItemStack[] _stacks)
	{
		ItemStack[] copy = new ItemStack[_stacks.Length];
		for (int i = 0; i < _stacks.Length; i++)
		{
			copy[i] = _stacks[i].Clone();
		}
		return copy;
	}

	public static ItemStack[] CreateArray(int _size)
	{
		ItemStack[] stacks = new ItemStack[_size];
		for (int i = 0; i < _size; i++)
		{
			stacks[i] = Empty.Clone();
		}
		return stacks;
	}
}
