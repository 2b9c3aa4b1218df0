/*
 * Keeps a grid and an Inventory in two-way sync. Edits in the grid (adding, removing, setting or
 * refreshing content) are written to the inventory slot with the same index, and inventory change
 * notifications are copied back into the grid. The isChangingInventory flag is raised around each
 * write, so a change notification arriving during that write is ignored instead of overwriting the
 * grid.
 */
using UnityEngine;
using System;

public class NGuiInvGridInventory : NGuiInvGrid, IInventoryChangedListener
{
    protected Inventory attachedInventory;

    /// <summary>
    /// True only while this grid is writing into the inventory; OnInventoryChanged checks it to
    /// skip the echo.
    /// </summary>
    bool isChangingInventory;

    public void SetInventory(Inventory _inventory)
    {
        if (attachedInventory != null)
        {
            attachedInventory.RemoveChangeListener(this);
        }
        attachedInventory = _inventory;
        // The new inventory is used without a check, so a null argument fails here with a null
        // reference.
        attachedInventory.AddChangeListener(this);
    }

    protected void OnDestroy()
    {
        if (attachedInventory != null)
        {
            attachedInventory.RemoveChangeListener(this);
        }
    }

    public override void OnItemAdded(int _idx, ItemStack _itemStack)
    {
        base.OnItemAdded(_idx, _itemStack);
        if (attachedInventory != null)
        {
            attachedInventory.SetItem(_idx, _itemStack);
        }
    }

    public override void OnItemRemoved(int _idx)
    {
        base.OnItemRemoved(_idx);
        if (attachedInventory != null)
        {
            attachedInventory.SetItem(_idx, ItemValue.None.Clone(), 0);
        }
    }

    public override void UpdateContent()
    {
        if (attachedInventory != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                isChangingInventory = true;
                attachedInventory.SetItem(i, items[i]);
                isChangingInventory = false;
            }
        }
        base.UpdateContent();
    }

    public override void SetContent(ItemStack[] _items, bool _bResetPage)
    {
        if (attachedInventory != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                // Only slots whose stack differs are written. _items is indexed up to this grid's
                // current length, so it must be at least that long.
                if (items[i].Equals(_items[i]) == false)
                {
                    isChangingInventory = true;
                    attachedInventory.SetItem(i, _items[i]);
                    isChangingInventory = false;
                }
            }
        }
        base.SetContent(_items, _bResetPage);
    }

    public void OnInventoryChanged(Inventory _inventory)
    {
        if (isChangingInventory == true)
        {
            return;
        }

        // Calls base.SetContent so the incoming inventory state is shown without being written
        // back into the inventory.
        base.SetContent(ItemStack.Clone(_inventory.CloneItemStack()), false);
    }
}
