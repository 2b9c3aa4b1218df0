/// <summary>The workbench's output slot: crafted items appear in it, and the player may place an item in it to take it apart.</summary>
public class NGuiInvGridCrafted : NGuiInvGrid
{
	private bool isItemPlacedByUser;

	private bool[] backgrounds = new bool[0];

	public bool IsItemPlacedByUser()
	{
		return isItemPlacedByUser;
	}

	public void SetIsItemPlacedByUser(bool _bPlaced)
	{
		isItemPlacedByUser = _bPlaced;
	}

	/// <summary>Lights a slot's background (the recipe's output is ready), or puts it out.</summary>
	public void EnableBackground(int _idx, bool _bEnable)
	{
		if (backgrounds.Length < items.Length)
		{
			backgrounds = new bool[items.Length];
		}
		backgrounds[_idx] = _bEnable;
		UpdateContent();
	}

	public void SetContentNoUiUpdate(ItemStack[] _items)
	{
		items = _items;
	}

	public override void UpdateContent()
	{
		base.UpdateContent();
		for (int i = 0; i < backgrounds.Length && i < grid.childCount; i++)
		{
			grid.GetChild(i).GetComponent<UILabel>().color = backgrounds[i] ? UnityEngine.Color.yellow : UnityEngine.Color.white;
		}
	}

	public override void OnItemAdded(int _idx, ItemStack _itemStack)
	{
		isItemPlacedByUser = true;
		base.OnItemAdded(_idx, _itemStack);
	}

	public override void OnItemRemoved(int _idx)
	{
		base.OnItemRemoved(_idx);
		isItemPlacedByUser = false;
	}
}
