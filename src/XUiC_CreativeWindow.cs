/*
 * Builds, filters and pages a catalogue of item and block stacks for a creative-mode picker grid.
 * UpdateStackPanel refills _allItemAndBlockStacks from the current SearchType and the dev-blocks
 * toggle. FilterByName then copies the matching entries into _filterStacks, and that list is
 * handed to the stack grid. Typing in the search box only re-filters the existing list and does
 * not rebuild it. The page number is held twice, in this controller and in the grid's Page, and
 * every handler that changes one also sets the other. Init must run first, because it binds the
 * labels, buttons, grid and search box that every other method uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class XUiC_CreativeWindow : XUiController
{
  private XUiV_Label labelTitleBlockName;
  private XUiV_Label pageText;
  private XUiV_Label countText;
  private XUiC_CreativeStackGrid stackPanel;
    private int page;
    /// <summary>
    /// Number of slots on one grid page. It is read from the grid's Length only in
    /// UpdateStackPanel, and BtnPageUp_OnPress uses it to find the last page.
    /// </summary>
    private int pageSize;
    private bool isSimpleClick = false;
    private bool devBlocks = false;
    private XUiC_TextInput searchInput;
    private XUiController btnAll;
    private XUiController btnItems;
    private XUiController btnBlocks;
    private XUiController btnSimpleClick;
    private XUiController btnDevBlocks;
    private XUiController windowicon;
    private XUiC_CreativeWindow.SearchTypes searchType = XUiC_CreativeWindow.SearchTypes.All;
    /// <summary>
    /// Unfiltered stacks for the current category and dev-blocks setting. It is rebuilt only by
    /// UpdateStackPanel.
    /// </summary>
    private List<ItemStack> _allItemAndBlockStacks = new List<ItemStack>();
    /// <summary>
    /// The entries of _allItemAndBlockStacks that match the search text. This is what the grid
    /// shows and what the paging bounds are measured against.
    /// </summary>
    private List<ItemStack> _filterStacks = new List<ItemStack>();

    public event XUiEvent_PageNumberChangedEventHandler PageNumberChanged;

    /// <summary>
    /// The setter only updates visuals: the header icon copies the chosen button's sprite, and
    /// exactly one of the three category buttons is selected. It does not rebuild the list, so
    /// callers follow it with UpdateStackPanel. It dereferences windowicon and the buttons, so it
    /// cannot run before Init has found them.
    /// </summary>
    public XUiC_CreativeWindow.SearchTypes SearchType
    {
      get
      {
        return this.searchType;
      }
      set
      {
        this.searchType = value;
        switch (this.searchType)
        {
          case XUiC_CreativeWindow.SearchTypes.All:
            (this.windowicon.ViewComponent as XUiV_Sprite).SpriteName = (this.btnAll.ViewComponent as XUiV_Button).DefaultSpriteName;
            (this.btnAll.ViewComponent as XUiV_Button).Selected = true;
            (this.btnItems.ViewComponent as XUiV_Button).Selected = false;
            (this.btnBlocks.ViewComponent as XUiV_Button).Selected = false;
            break;
          case XUiC_CreativeWindow.SearchTypes.Blocks:
            (this.windowicon.ViewComponent as XUiV_Sprite).SpriteName = (this.btnBlocks.ViewComponent as XUiV_Button).DefaultSpriteName;
            (this.btnAll.ViewComponent as XUiV_Button).Selected = false;
            (this.btnItems.ViewComponent as XUiV_Button).Selected = false;
            (this.btnBlocks.ViewComponent as XUiV_Button).Selected = true;
            break;
          case XUiC_CreativeWindow.SearchTypes.Items:
            (this.windowicon.ViewComponent as XUiV_Sprite).SpriteName = (this.btnItems.ViewComponent as XUiV_Button).DefaultSpriteName;
            (this.btnAll.ViewComponent as XUiV_Button).Selected = false;
            (this.btnItems.ViewComponent as XUiV_Button).Selected = true;
            (this.btnBlocks.ViewComponent as XUiV_Button).Selected = false;
            break;
        }
      }
    }

    /// <summary>
    /// Stored zero-based but shown one-based, so page 2 displays "3". PageNumberChanged is raised
    /// only when something has subscribed.
    /// </summary>
    public int Page
    {
      get
      {
        return this.page;
      }
      set
      {
        this.page = value;
        this.pageText.Text = (this.page + 1).ToString();
        if (this.PageNumberChanged == null)
          return;
        this.PageNumberChanged(this.page);
      }
    }

    public override void Init()
    {
        base.Init();

        this.windowicon = GetChildById("windowicon");
        labelTitleBlockName = (XUiV_Label) GetChildById("headerName").ViewComponent;
        countText = (XUiV_Label)GetChildById("resultCount").ViewComponent;
        XUiController pageUpButton = this.GetChildById("pageUp");
        pageUpButton.OnPress += new XUiEvent_OnPressEventHandler(this.BtnPageUp_OnPress);
        XUiController pageDownButton = this.GetChildById("pageDown");
        pageDownButton.OnPress += new XUiEvent_OnPressEventHandler(this.BtnPageDown_OnPress);
        this.pageText = (XUiV_Label) this.GetChildById("pageNumber").ViewComponent;

        // Scroll events from every direct child, from the window itself and from every stack slot
        // in the grid (below) all go to Child_OnScroll, so the wheel pages the list wherever the
        // pointer is.
        for (int index = 0; index < this.children.Count; ++index)
        {
            XUiController child = this.children[index];
            child.OnScroll += new XUiEvent_OnScrollEventHandler(this.Child_OnScroll);
        }

        this.OnScroll += new XUiEvent_OnScrollEventHandler(this.Child_OnScroll);
        this.btnAll = this.GetChildById("all");
        this.btnAll.OnPress += new XUiEvent_OnPressEventHandler(this.BtnAll_OnPress);
        this.btnItems = this.GetChildById("items");
        this.btnItems.OnPress += new XUiEvent_OnPressEventHandler(this.BtnItem_OnPress);
        this.btnBlocks = this.GetChildById("blocks");
        this.btnBlocks.OnPress += new XUiEvent_OnPressEventHandler(this.BtnBlock_OnPress);

        this.btnSimpleClick = this.GetChildById("simplepickup");
        this.btnSimpleClick.OnPress += new XUiEvent_OnPressEventHandler(this.BtnSimpleClick_OnPress);
        this.btnSimpleClick.OnHover += new XUiEvent_OnHoverEventHandler(this.btnSimpleClick_OnHover);
        this.btnDevBlocks = this.GetChildById("devblocks");
        this.btnDevBlocks.OnPress += new XUiEvent_OnPressEventHandler(this.BtnDevBlocks_OnPress);
        this.btnDevBlocks.OnHover += new XUiEvent_OnHoverEventHandler(this.btnDevBlocks_OnHover);

        // The grid is a sibling of this window, so it is found through the parent.
        this.stackPanel = (XUiC_CreativeStackGrid) this.parent.GetChildByType<XUiC_CreativeStackGrid>();
        foreach (XUiC_CreativeStack creativeStack in this.stackPanel.GetChildrenByType<XUiC_CreativeStack>())
          creativeStack.OnScroll += new XUiEvent_OnScrollEventHandler(this.Child_OnScroll);

        // The search box belongs to the window group rather than to this window, so it is looked
        // up from the group's controller. The change handler is hooked only when the box is found.
        this.searchInput = (XUiC_TextInput) this.windowGroup.Controller.GetChildById("searchInput");
        if (this.searchInput != null)
        {
          this.searchInput.OnChangeHandler += new XUiEvent_InputOnSubmitEventHandler(this.SearchInput_OnChangeHandler);
          this.searchInput.Text = string.Empty;
        }
        // Set last, after the buttons and icon are bound, because the SearchType setter touches
        // all of them.
        this.SearchType = XUiC_CreativeWindow.SearchTypes.All;
    }

    /// <summary>
    /// Shows the tooltip while the pointer is over the button and clears it when the pointer
    /// leaves.
    /// </summary>
    private void btnDevBlocks_OnHover(XUiController _sender, OnHoverEventArgs _args)
    {
      XUiC_ToolTip.Current.ToolTip = _args.IsOver ? "Dev Blocks On" : string.Empty;
    }

    private void btnSimpleClick_OnHover(XUiController _sender, OnHoverEventArgs _args)
    {
      XUiC_ToolTip.Current.ToolTip = _args.IsOver ? "Simple Click" : string.Empty;
    }

    /// <summary>
    /// Resets both page counters to zero and re-filters the list already loaded, without re-reading
    /// the item tables.
    /// </summary>
    private void SearchInput_OnChangeHandler(XUiController _sender, string _text)
    {
      this.Page = 0;
      this.stackPanel.Page = 0;
      this.FilterByName(_text);
      this.stackPanel.SetSlots(this._filterStacks.ToArray());
    }

    /// <summary>
    /// Each category button sets SearchType and then rebuilds using the current search text, so the
    /// filter carries over when the category changes.
    /// </summary>
    private void BtnAll_OnPress(XUiController _sender, EventArgs _args)
    {
      this.SearchType = XUiC_CreativeWindow.SearchTypes.All;
      this.UpdateStackPanel(this.searchInput.Text);
      this.IsDirty = true;
    }

    private void BtnItem_OnPress(XUiController _sender, EventArgs _args)
    {
      this.SearchType = XUiC_CreativeWindow.SearchTypes.Items;
      this.UpdateStackPanel(this.searchInput.Text);
      this.IsDirty = true;
    }

    private void BtnBlock_OnPress(XUiController _sender, EventArgs _args)
    {
      this.SearchType = XUiC_CreativeWindow.SearchTypes.Blocks;
      this.UpdateStackPanel(this.searchInput.Text);
      this.IsDirty = true;
    }

    /// <summary>
    /// The button's Selected state is set to the new value before the field is flipped. The flag is
    /// passed to the Get* methods as _bShowUserHidden, so turning it on adds user-hidden entries to
    /// the list.
    /// </summary>
    private void BtnDevBlocks_OnPress(XUiController _sender, EventArgs _args)
    {
      (this.btnDevBlocks.ViewComponent as XUiV_Button).Selected = !this.devBlocks;
      this.devBlocks = !this.devBlocks;
      this.UpdateStackPanel(this.searchInput.Text);
    }

    /// <summary>
    /// Flips the mode and pushes the new value to every stack slot in the grid.
    /// </summary>
    private void BtnSimpleClick_OnPress(XUiController _sender, EventArgs _args)
    {
      (this.btnSimpleClick.ViewComponent as XUiV_Button).Selected = !this.isSimpleClick;
      this.isSimpleClick = !this.isSimpleClick;
      foreach (XUiC_CreativeStack creativeStack in this.stackPanel.GetChildrenByType<XUiC_CreativeStack>())
        creativeStack.SimpleClick = this.isSimpleClick;
    }

    /// <summary>
    /// A positive delta calls BtnPageDown_OnPress, which moves to the previous page. A zero or
    /// negative delta calls BtnPageUp_OnPress, which moves to the next page.
    /// </summary>
    private void Child_OnScroll(XUiController _sender, OnScrollEventArgs _args)
    {
      if (_args.Delta > 0f)
        this.BtnPageDown_OnPress(this, new EventArgs());
      else
        this.BtnPageUp_OnPress(this, new EventArgs());
    }

    /// <summary>
    /// Moves to the lower page index and stops at page 0.
    /// </summary>
    private void BtnPageDown_OnPress(XUiController _sender, EventArgs _args)
    {
      if (this.page <= 0)
        return;
      this.Page = this.Page - 1;
      this.stackPanel.Page = this.page;
    }

    /// <summary>
    /// Moves forward only while the next page would hold at least one entry. Example: with pageSize
    /// 40 and 85 filtered stacks, the checks are 40&lt;85 (page 0 to 1) and 80&lt;85 (page 1 to 2),
    /// then 120&gt;=85 stops, so pages 0 to 2 are reachable.
    /// </summary>
    private void BtnPageUp_OnPress(XUiController _sender, EventArgs _args)
    {
      if ((this.page + 1) * this.pageSize >= this._filterStacks.Count)
        return;
      this.Page = this.Page + 1;
      this.stackPanel.Page = this.page;
    }

    /// <summary>
    /// A null search string is treated as empty. Each Get* call also sets the header title for its
    /// category, and pageSize is re-read from the grid on every rebuild.
    /// </summary>
    private void UpdateStackPanel(string _searchString)
    {
      if (_searchString == null)
        _searchString = string.Empty;
      this._allItemAndBlockStacks.Clear();
      switch (this.searchType)
      {
        case XUiC_CreativeWindow.SearchTypes.All:
          this._allItemAndBlockStacks.AddRange(this.GetAllItemsAndBlocks(devBlocks));
          break;
        case XUiC_CreativeWindow.SearchTypes.Blocks:
          this._allItemAndBlockStacks.AddRange(this.GetAllBlocks(devBlocks));
          break;
        case XUiC_CreativeWindow.SearchTypes.Items:
          this._allItemAndBlockStacks.AddRange(this.GetAllItems(devBlocks));
          break;
      }
      this.pageSize = this.stackPanel.Length;
      this.Page = 0;
      this.stackPanel.Page = 0;
      this.FilterByName(_searchString);
      this.stackPanel.SetSlots(this._filterStacks.ToArray());
    }

    /// <summary>
    /// An empty name copies everything. Otherwise an entry matches if its internal name or
    /// localized name contains the text, ignoring case, or if the trimmed text equals its numeric
    /// id. For blocks that id is the type itself; for items it is the type minus
    /// Block.ItemsStartHere, so an item at ItemsStartHere + 5 matches "5". Only the id comparison
    /// trims the text, not the substring checks.
    /// </summary>
    public void FilterByName(string _name)
    {
      this._filterStacks.Clear();
      for (int i = 0; i < this._allItemAndBlockStacks.Count; i++)
      {
        if (_name == string.Empty)
        {
          this._filterStacks.Add(this._allItemAndBlockStacks[i]);
          continue;
        }else {
				ItemClass itemClass = ItemClass.GetForId(this._allItemAndBlockStacks[i].itemValue.type);
				string localizedName = itemClass.localizedName;
				if (itemClass.IsBlock())
				{
					// Blocks use the block's own localized name in place of the item class's.
					localizedName = Block.list[this._allItemAndBlockStacks[i].itemValue.type].GetLocalizedBlockName();
				}
				if (localizedName == null)
				{
					// Falls back to a localization lookup by internal name when no localized name
					// is set.
					localizedName = Localization.Get(itemClass.Name);
				}
				if (_name == string.Empty || itemClass.Name.ToLower().Contains(_name.ToLower()) || localizedName.ToLower().Contains(_name.ToLower()) || (itemClass.IsBlock() && this._allItemAndBlockStacks[i].itemValue.type.ToString() == _name.Trim()) || (!itemClass.IsBlock() && (this._allItemAndBlockStacks[i].itemValue.type - Block.ItemsStartHere).ToString() == _name.Trim()))
				{
					this._filterStacks.Add(this._allItemAndBlockStacks[i]);
				}
			}
		}
      // Updates the result-count label after every filter.
      this.countText.Text = string.Format("共 {0} 个", _filterStacks.Count.ToString());
    }

    /// <summary>
    /// Scans ids from 0 up to ItemsStartHere + ItemClass.list.Length - 1, so it covers both the
    /// block range and the item range. Ids without an ItemClass are skipped, and user-hidden ones
    /// are skipped unless the flag is set. Each stack gets its class's initial metadata and a full
    /// Stacknumber count.
    /// </summary>
    public ItemStack[] GetAllItemsAndBlocks(bool _bShowUserHidden = false)
    {
      this.labelTitleBlockName.Text = "全部";
      List<ItemStack> itemStackList = new List<ItemStack>();
      for (int itemId = 0; itemId < Block.ItemsStartHere + ItemClass.list.Length; ++itemId)
      {
        ItemClass itemClass = ItemClass.GetForId(itemId);
        if (itemClass != null)
        {
          if (itemClass.UserHidden.Value && !_bShowUserHidden)
            continue;
          ItemValue itemValue = new ItemValue(itemId, true);
          itemValue.Meta = ItemClass.GetForId(itemValue.type).GetInitialMetadata(itemValue);
          itemStackList.Add(new ItemStack(itemValue, ItemClass.GetForId(itemId).Stacknumber.Value));
        }
      }
      return itemStackList.ToArray();
    }

    /// <summary>
    /// Same scan as GetAllItemsAndBlocks, but it starts at ItemsStartHere, so only the item range
    /// is covered.
    /// </summary>
    public ItemStack[] GetAllItems(bool _bShowUserHidden = false)
    {
		this.labelTitleBlockName.Text = "全部道具";
      List<ItemStack> itemStackList = new List<ItemStack>();
      for (int itemId = Block.ItemsStartHere; itemId < Block.ItemsStartHere + ItemClass.list.Length; ++itemId)
      {
		ItemClass itemClass = ItemClass.GetForId(itemId);
        if (itemClass != null)
        {
			if (itemClass.UserHidden.Value && !_bShowUserHidden)
				continue;
          ItemValue itemValue = new ItemValue(itemId, true);
          itemValue.Meta = ItemClass.GetForId(itemValue.type).GetInitialMetadata(itemValue);
          itemStackList.Add(new ItemStack(itemValue, ItemClass.GetForId(itemId).Stacknumber.Value));
        }
      }
      return itemStackList.ToArray();
    }

    /// <summary>
    /// Covers only ids below ItemsStartHere. It needs both a Block entry and an ItemClass, and it
    /// decides hidden status from the Block's bUserHidden, not from ItemClass.UserHidden.
    /// </summary>
    public ItemStack[] GetAllBlocks(bool _bShowUserHidden = false)
    {
		this.labelTitleBlockName.Text = "全部方块";
      List<ItemStack> itemStackList = new List<ItemStack>();
      for (int itemId = 0; itemId < Block.ItemsStartHere; ++itemId)
      {
          if (Block.list[itemId] == null)
              continue;
          if (Block.list[itemId].bUserHidden && !_bShowUserHidden)
              continue;
          ItemClass itemClass = ItemClass.GetForId(itemId);
          if (itemClass != null)
          {
              ItemValue itemValue = new ItemValue(itemId, true);
              itemValue.Meta = ItemClass.GetForId(itemValue.type).GetInitialMetadata(itemValue);
              itemStackList.Add(new ItemStack(itemValue, ItemClass.GetForId(itemId).Stacknumber.Value));
          }
      }
      return itemStackList.ToArray();
    }

    /// <summary>
    /// Focuses the search box and rebuilds from its text, so each opening reflects the current
    /// toggles and starts at page 0.
    /// </summary>
    public override void OnOpen()
    {
        base.OnOpen();

        this.searchInput.SetSelected();
        UpdateStackPanel(this.searchInput.Text);
        this.IsDirty = true;
    }

    /// <summary>
    /// Clears the tooltip so a hover tooltip does not stay on screen after the window closes.
    /// </summary>
    public override void OnClose()
    {
      base.OnClose();
      XUiC_ToolTip.Current.ToolTip = string.Empty;
    }

    public enum SearchTypes
    {
      All,
      Items,
      Blocks,
    }
  }

/// <summary>
/// Carries the wheel delta. Child_OnScroll reads only its sign.
/// </summary>
public class OnScrollEventArgs : EventArgs
{
	private float delta;

	public float Delta
	{
		get
		{
			return this.delta;
		}
		set
		{
			this.delta = value;
		}
	}

	public OnScrollEventArgs(float _delta)
	{
		this.Delta = _delta;
	}
}
