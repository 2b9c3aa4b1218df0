using System.Collections.Generic;

/// <summary>
/// A forge in the world. Its fuel burns one item at a time, for the item's fuel value in seconds.
/// While it burns and a mould is in place, the input metal melts into the forge one item at a time
/// (its weight), and each second one unit of the molten metal is poured into the mould; once the
/// weight of the mould's target is poured, one target item is added to the output. The forge runs
/// on the game clock: a Get that takes ticks first runs it up to them (0 reads it as it is), a Set
/// runs it up to now first, and the listeners are told of the changes (flag 1: a new fuel item
/// began to burn).
/// </summary>
public class TileEntityForge : TileEntity
{
	public bool bWaitingForServerResponse;

	public List<ITileEntityChangedListener> listeners = new List<ITileEntityChangedListener>();

	public int entityId = -1;

	private readonly int clrIdx;

	private readonly Vector3i worldPos;

	private ItemStack[] fuel = ItemStack.CreateArray(3);

	private ItemStack[] input = ItemStack.CreateArray(3);

	private ItemStack mold = ItemStack.Empty.Clone();

	private ItemStack output = ItemStack.Empty.Clone();

	private ItemValue burningItemValue = ItemValue.None.Clone();

	private int fuelLeft;

	private int metalInForge;

	private int metalForged;

	private ulong lastTick;

	private bool bUserAccessing;

	public TileEntityForge(int _clrIdx, Vector3i _worldPos)
	{
		clrIdx = _clrIdx;
		worldPos = _worldPos;
	}

	public int GetClrIdx()
	{
		return clrIdx;
	}

	public Vector3i ToWorldPos()
	{
		return worldPos;
	}

	public void SetUserAccessing(bool _bAccessing)
	{
		bUserAccessing = _bAccessing;
	}

	/// <summary>Seconds the burning item still burns.</summary>
	public int GetFuelLeft(ulong _ticks)
	{
		update(_ticks);
		return fuelLeft;
	}

	/// <summary>Seconds the fuel in the fuel slots would burn.</summary>
	public int GetFuelInStorage()
	{
		int seconds = 0;
		foreach (ItemStack stack in fuel)
		{
			seconds += stack.IsEmpty() ? 0 : stack.count * ItemClass.GetFuelValue(stack.itemValue);
		}
		return seconds;
	}

	/// <summary>Weight of the metal in the input slots.</summary>
	public int GetInputWeight()
	{
		int weight = 0;
		foreach (ItemStack stack in input)
		{
			weight += stack.IsEmpty() ? 0 : stack.count * ItemClass.GetForId(stack.itemValue.type).GetWeight();
		}
		return weight;
	}

	/// <summary>Weight of the molten metal not yet poured.</summary>
	public int GetCurrentMetalInForge(ulong _ticks)
	{
		update(_ticks);
		return metalInForge;
	}

	/// <summary>Weight of metal the mould's target takes; 0 without a mould.</summary>
	public int GetOutputWeight()
	{
		return mold.IsEmpty() ? 0 : ItemClass.GetForId(mold.itemValue.type).MoldTarget.GetWeight();
	}

	public int GetMetalForgedSoFar(ulong _ticks)
	{
		update(_ticks);
		return metalForged;
	}

	/// <summary>Seconds until the cast in the mould is done.</summary>
	public float GetMoldTimeNeeded(ulong _ticks)
	{
		update(_ticks);
		return GetOutputWeight() - metalForged;
	}

	public ItemStack GetMold()
	{
		return mold;
	}

	public ItemStack[] GetInput()
	{
		return input;
	}

	public ItemStack GetOutput()
	{
		return output;
	}

	public ItemStack[] GetFuel()
	{
		return fuel;
	}

	/// <summary>The fuel item burning now; None when the fire is out.</summary>
	public ItemValue GetBurningItemValue()
	{
		return burningItemValue;
	}

	public void SetFuel(ItemStack[] _fuel)
	{
		update(GameTimer.Instance.ticks);
		fuel = _fuel;
		changed(0);
	}

	/// <summary>_bNotify: tell the listeners now (else the next change tells them).</summary>
	public void SetInput(ItemStack[] _input, bool _bNotify)
	{
		update(GameTimer.Instance.ticks);
		input = _input;
		if (_bNotify)
		{
			changed(0);
		}
	}

	public void SetMold(ItemStack _mold)
	{
		update(GameTimer.Instance.ticks);
		mold = _mold;
		changed(0);
	}

	/// <summary>_bNotify: tell the listeners now (else the next change tells them).</summary>
	public void SetOutput(ItemStack _output, bool _bNotify)
	{
		update(GameTimer.Instance.ticks);
		output = _output;
		if (_bNotify)
		{
			changed(0);
		}
	}

	/// <summary>Runs the forge a second at a time up to _ticks (20 a second).</summary>
	private void update(ulong _ticks)
	{
		int flags = 0;
		bool bChanged = false;
		for (; lastTick + 20 <= _ticks; lastTick += 20)
		{
			bChanged |= burnSecond(ref flags);
		}
		if (bChanged)
		{
			changed(flags);
		}
	}

	private bool burnSecond(ref int _flags)
	{
		bool bChanged = false;
		if (fuelLeft == 0)
		{
			ItemStack next = System.Array.Find(fuel, s => !s.IsEmpty());
			if (next == null)
			{
				bChanged = !burningItemValue.IsEmpty();
				burningItemValue = ItemValue.None.Clone();
				return bChanged;
			}
			burningItemValue = next.itemValue.Clone();
			fuelLeft = ItemClass.GetFuelValue(next.itemValue);
			takeOne(next);
			_flags |= 1;
			bChanged = true;
		}
		fuelLeft--;
		if (mold.IsEmpty())
		{
			return bChanged;
		}
		ItemStack metal = System.Array.Find(input, s => !s.IsEmpty());
		if (metalInForge == 0 && metal != null)
		{
			metalInForge = ItemClass.GetForId(metal.itemValue.type).GetWeight();
			takeOne(metal);
			bChanged = true;
		}
		ItemClass target = ItemClass.GetForId(mold.itemValue.type).MoldTarget;
		if (metalInForge > 0 && (output.IsEmpty() || (output.itemValue.type == target.Id && output.count < target.Stacknumber.Value)))
		{
			metalInForge--;
			metalForged++;
			if (metalForged >= target.GetWeight())
			{
				metalForged = 0;
				if (output.IsEmpty())
				{
					output = new ItemStack(new ItemValue(target.Id, false), 0);
				}
				output.count++;
				bChanged = true;
			}
		}
		return bChanged;
	}

	private static void takeOne(ItemStack _stack)
	{
		_stack.count--;
		if (_stack.IsEmpty())
		{
			_stack.Clear();
		}
	}

	private void changed(int _flags)
	{
		foreach (ITileEntityChangedListener listener in listeners.ToArray())
		{
			listener.OnTileEntityChanged(this, _flags);
		}
	}
}
