/*
 * Displays and lays out the slots of a TileEntityLootContainer. SetTileEntityChest binds the
 * container, sizes the window to its grid and fills the slots. OpenContainer marks the container
 * as in use and refills it. CloseContainer plays the close sound, saves the container, releases it
 * and its server lock, then unbinds. SetTileEntityChest must run before OpenContainer, because
 * OpenContainer dereferences tileEntity without checking it. Update watches input 12 and closes
 * every window when that input is released.
 */
using UnityEngine;

public class XUiC_LootWindow : XUiController
{
    private TileEntityLootContainer tileEntity;
    private string lootContainerName;
    private XUiC_LootContainer lootContainer;
    private XUiV_Panel header;
    private XUiV_Label labelTitleBlockName;

    private XUiV_Sprite gridBackground;
    private XUiV_Sprite background;
    private XUiController takeAllIcon;
    private XUiController takeAllLabel;

    private bool bUiReceivedMouseDown;
    private bool bCloseOnMouseOrKeyUp;

    public XUiC_LootWindow() {
        
    }
   

    public override void Init()
    {
        base.Init();
        lootContainer = (XUiC_LootContainer)GetChildByType<XUiC_LootContainer>();
      labelTitleBlockName = (XUiV_Label) this.GetChildById("lootName").ViewComponent;
      header = (XUiV_Panel) this.GetChildById("header").ViewComponent;
      gridBackground = (XUiV_Sprite) this.GetChildById("gridBackground").ViewComponent;
      background = (XUiV_Sprite) this.GetChildById("headerbackground").ViewComponent;
      takeAllIcon = this.GetChildById("takeAllIcon");
      takeAllLabel = this.GetChildById("takeAllLabel");
    }

    /// <summary>
    /// Input 12 must first be seen released after opening, then pressed, then released. Because of
    /// this, a key already held when the window opens cannot close it when it is let go.
    /// </summary>
    public override void Update(float _dt)
    {
        base.Update(_dt);

        if (base.windowGroup.isShowing)
        {
            if (!CustomInputs.Instance.isInput[12])
            {
                this.bUiReceivedMouseDown = true;
            }
            if (this.bUiReceivedMouseDown)
            {
                if (CustomInputs.Instance.isInput[12])
                {
                    this.bCloseOnMouseOrKeyUp = true;
                }
                if (CustomInputs.Instance.isInputUp[12] && this.bCloseOnMouseOrKeyUp)
                {
                    this.bCloseOnMouseOrKeyUp = false;
                    this.CloseContainer();
                    GameManager.Instance.windowManager.CloseAllOpenWindows(null);
                }
            }
        }
    }

    /// <summary>
    /// Each slot is 75 units square, with a 43-unit header and 3 units of background padding.
    /// Example: an 8x6 container gives a 600x450 grid, a 600x493 window, a 603x453 background and a
    /// 603x43 header. Take-all controls appear only when the grid is wider than 210, which means 3
    /// or more columns. With a null entity only the title is set, and CloseContainer relies on this
    /// to unbind.
    /// </summary>
    public void SetTileEntityChest(string _lootContainerName, TileEntityLootContainer _te)
    {
        this.tileEntity = _te;
        this.lootContainerName = _lootContainerName;
      this.labelTitleBlockName.Text = this.lootContainerName;
        if (this.tileEntity != null)
        {
            Vector2i gridPadding = new Vector2i(3, 3);
            Vector2i gridSize;
            Vector2i containerSize = this.tileEntity.GetContainerSize();
            gridSize = new Vector2i(containerSize.x * 75, this.tileEntity.GetContainerSize().y * 75);
            this.ViewComponent.Size = gridSize + new Vector2i(0, 43);
            this.gridBackground.Size = gridSize + gridPadding;
            Vector2i headerSize = new Vector2i(gridSize.x + 3, 43);
            this.header.Size = headerSize;
            this.background.Size = headerSize;
            
            this.lootContainer.SetSlots(this.tileEntity, this.tileEntity.GetItems());
            if (this.takeAllIcon != null) this.takeAllIcon.ViewComponent.IsVisible = gridSize.x > 210;
            if (this.takeAllLabel != null) this.takeAllLabel.ViewComponent.IsVisible = gridSize.x > 210;
        }
    }

    /// <summary>
    /// Only resets the input latch. It does not call base.OnOpen; OpenContainer does that.
    /// </summary>
    public override void OnOpen()
    {
        this.bUiReceivedMouseDown = false;
    }

    public void OpenContainer()
    {
        base.OnOpen();
        this.tileEntity.SetUserAccessing(true);
        this.lootContainer.SetSlots(this.tileEntity, this.tileEntity.GetItems());
    }

	/// <summary>
	/// Does nothing when no container is bound. The close sound plays only if the loot-list entry
	/// and its sound both exist. The world position is read before unbinding, because the server
	/// unlock needs it.
	/// </summary>
	public void CloseContainer()
	{
		if (this.tileEntity == null)
		{
			return;
		}
		GameManager gm = GameManager.Instance;
		if (LootContainer.lootList[this.tileEntity.lootListIndex] != null && LootContainer.lootList[this.tileEntity.lootListIndex].soundClose != null)
		{
			gm.World.audioManager.PlayOneShot(gm.World.GetLocalPlayerId(), LootContainer.lootList[this.tileEntity.lootListIndex].soundClose);
		}
		Vector3i blockWorldPos = this.tileEntity.ToWorldPos();
		this.tileEntity.SetModified();
		this.tileEntity.SetUserAccessing(false);
		gm.TEUnlockServer(this.tileEntity.GetClrIdx(), blockWorldPos, this.tileEntity.entityId);
		this.SetTileEntityChest("", null);
		base.OnClose();
	}
}
