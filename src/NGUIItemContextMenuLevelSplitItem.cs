/*
 * Sets up a headerless context-menu level that splits an item stack, using a count input that runs
 * from 1 to the stack count minus 1 and starts at about half.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGUIItemContextMenuLevelSplitItem : NGUIItemContextMenuLevelCountInput {

    public override bool IsInputDisabled() {
        // Below two items the maximum would be 0 or less, under the minimum of 1.
        return contextMenuManager.GetItemStack().count < 2;
    }

    public override int GetStartInputCount() {
        // Float division keeps the half: a stack of 10 gives a maximum of 9, and 4.5 rounds up to
        // 5.
        return Mathf.CeilToInt(GetMaxInputCount() / 2f);
    }

    public override int GetMinInputCount() {
        return 1;
    }

    public override int GetMaxInputCount() {
        return contextMenuManager.GetItemStack().count - 1;
    }

    protected override List<ContextMenuLevel.ContextMenuItemData> GetMenuItems() {
        List<ContextMenuLevel.ContextMenuItemData> result = new List<ContextMenuLevel.ContextMenuItemData>();

        // The count input receives the full stack count, and the split entry comes after it.
        result.Add(new ContextMenuLevel.ContextMenuItemData(typeof(NGUIContextMenuItemCountInput), new ContextMenuItemMetaData(contextMenuManager.GetItemStack().count, null, null, null, null)));
        result.Add(new ContextMenuLevel.ContextMenuItemData(typeof(NGUIContextMenuItemSplit), default(ContextMenuItemMetaData)));
        return result;
    }

    protected override bool UseHeader() {
        return false;
    }

    protected override bool IgnoreItemSizeMaxLimits() {
        return true;
    }

    protected override int GetMenuItemExtraWidth() {
        return -18;
    }
}
