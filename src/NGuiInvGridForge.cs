/*
 * Each instance drives one slot group of the NGUI forge screen, chosen by GridType, and keeps it
 * in step with a TileEntityForge. Awake finds the labels and sprites that type needs beside the
 * grid, and SetTileEntityForge binds the forge and registers this grid as its listener. Forge
 * changes flow in through OnTileEntityChanged and setContent, which copy forge items into the
 * grid. Player edits flow out through OnItemAdded and OnItemRemoved to updateGridStatus, which
 * writes the grid items into the forge with notifications suspended. Update redraws timers,
 * weights and progress fills each frame from the forge.
 */
using System;
using UnityEngine;

public enum EnumForgeGridType
{
	Fuel,
	Input,
	Mold,
	Output
}

public class NGuiInvGridForge : NGuiInvGrid, ITileEntityChangedListener
{

	/// <summary>
	/// Set per instance before Awake runs; it decides which child widgets are looked up and which
	/// forge data the grid mirrors.
	/// </summary>
	public EnumForgeGridType GridType;
	
	/// <summary>
	/// Null while no forge is bound; Update, setContent and updateGridStatus then return without
	/// doing anything.
	/// </summary>
	private TileEntityForge m_Forge;
	
	private Transform LitTexture;
	private Transform UnlitTexture;
	
	private UILabel TimeCounter;
    private UILabel lbl_InputWeight;
    private UILabel lbl_MoldCapacity;
	private UILabel lbl_MetalType;
	private UILabel MoldType;
    private UILabel lbl_MoldTime;	
	
	private UISprite TargetProduct;
	private UISprite ProductContainer;
	private UISprite BurningItem;
	private UISprite PreviewProgressPercent;
	
	
	/// <summary>
	/// Fuel left and metal forged as seen on the previous Update, used by the mold grid to notice a
	/// new fuel item or a new forging batch.
	/// </summary>
	private int m_iLastFuelLeft;
	private int m_iLastMetalForged;
	/// <summary>
	/// Fuel value of the item now burning, taken in setContent; the mold grid's burn fill is fuel
	/// left divided by this.
	/// </summary>
	private int m_BurningFuelValue;
	
	private World m_World;
	/// <summary>
	/// True while this grid writes its own items into the forge, so change notifications raised
	/// meanwhile are not copied back.
	/// </summary>
	private bool m_SuspendNotifications;
    private int m_FuelValue;
    /// <summary>
    /// Forge category the mold's target needs; the input grid only accepts items of this category,
    /// and null blocks every input drop.
    /// </summary>
    private string m_Needed_Mold_Type;
	
	CountdownTimer m_FuelTimer = new CountdownTimer(1f);
    private GameManager gameManager;
	
	public NGuiInvGridForge ()
	{
	}
	
	protected override void Awake ()
	{
		base.Awake ();
        IsExchangeable = false;
        gameManager = (GameManager)GameObject.FindObjectOfType(typeof(GameManager));
		// Widgets are looked up by path under the grid's parent, so each grid type expects its own
		// sibling layout; the output grid looks up none.
		Transform parent = transform.parent;
		
		if (GridType == EnumForgeGridType.Fuel)
		{
			LitTexture = parent.Find("Background/TextureLit");
			LitTexture.gameObject.SetActive(false);
			UnlitTexture = parent.Find("Background/TextureNotLit");
			
			Transform label = parent.Find("lblFuel");
			TimeCounter = label.GetComponent<UILabel>();
		}
		else if (GridType == EnumForgeGridType.Input)
		{
			Transform label = parent.Find("lblInput");
			lbl_InputWeight = label.GetComponent<UILabel>();
			Transform label2 = parent.Find("lblMetalType");
			lbl_MetalType = label2.GetComponent<UILabel>();
		}
		else if (GridType == EnumForgeGridType.Mold)
		{
			Transform label = parent.Find("lblMold");
            MoldType = label.GetComponent<UILabel>();
			BurningItem = parent.Find("sprItemBurning").GetComponent<UISprite>();
            BurningItem.gameObject.SetActive(false);
			
			
			TargetProduct = parent.Find("sprPreview").GetComponent<UISprite>();
			ProductContainer = parent.Find("sprPreviewFilled").GetComponent<UISprite>();
			PreviewProgressPercent = parent.Find("sprPreviewPercentage").GetComponent<UISprite>();
			
			Transform label2 = parent.Find("lblMoldCapacity");
            lbl_MoldCapacity = label2.GetComponent<UILabel>();
			Transform label3 = parent.Find("lblMoldTime");
            lbl_MoldTime = label3.GetComponent<UILabel>();

            // Capacity and time labels stay hidden until Update finds a mold with a nonzero output
            // weight.
            lbl_MoldCapacity.gameObject.SetActive(false);
            lbl_MoldTime.gameObject.SetActive(false);
		}
    }
    protected void OnEnable()
    {
        m_World = gameManager.World;
        if (GridType == EnumForgeGridType.Mold)
        {
            ProductContainer.fillAmount = 0f;                       
        }
        if (GridType == EnumForgeGridType.Fuel)
        {
            LitTexture.gameObject.SetActive(false);
        }
        // Flag 0 refreshes the widgets from the forge without the burn sound; nothing happens if
        // no forge is bound yet.
        setContent(0);
    }
	
	protected void OnDisable ()
	{
		m_World = null;
	}
	
	public override bool IsDragEnabled()
	{
		// Dragging is blocked while no forge is bound or while the forge is waiting for a server
		// reply.
		return ((m_Forge != null) && (!m_Forge.bWaitingForServerResponse));
	}
	
	public override bool IsDropEnabled()
	{
		if (!base.IsDropEnabled())
		{
			return false;
		}
		if ((m_Forge == null) || (m_Forge.bWaitingForServerResponse))
		{
			return false;
		}
        if (NGuiDragAndDropItemRoot.item == null)
        {
            return false;
        }
        bool result = false;


        // Each grid accepts only its own items: fuel with a positive fuel value, molds with a
        // MoldTarget, and input metal with positive weight whose material category matches the
        // current mold's. The output grid has no case here and so refuses every drop.
        switch (GridType)
        {
            case EnumForgeGridType.Fuel:
                result = ItemClass.GetFuelValue(NGuiDragAndDropItemRoot.item.GetItemStack().itemValue) > 0;
                break;
            case EnumForgeGridType.Mold:
                result = ItemClass.GetForId(NGuiDragAndDropItemRoot.item.GetItemStack().itemValue.type).MoldTarget != null;
                break;
            case EnumForgeGridType.Input:
                ItemValue _value = NGuiDragAndDropItemRoot.item.GetItemStack().itemValue;
                result = ItemClass.GetForId(_value.type).GetWeight() > 0 && m_Needed_Mold_Type != null && m_Needed_Mold_Type.Equals(ItemClass.GetForId(_value.type).MadeOfMaterial.ForgeCategory);
                break;
        }
        return result;
	}
	
	public override bool IsRMBPickupSingleItem()
	{
		return GridType == EnumForgeGridType.Output;
	}
	
	public override bool IgnoreStackLimits()
	{
		return GridType == EnumForgeGridType.Input;
	}
	
	protected void Update ()
	{
		if ((m_World == null) || (m_Forge == null))
		{
			return;
		}
		if (GridType == EnumForgeGridType.Fuel)
		{

            if (m_FuelTimer.HasPassed())
            {
                m_FuelTimer.Reset();
            }

            // Burning and stored fuel are summed and split by 60: 125 shows as 2 and 05.
            int val = m_Forge.GetFuelLeft(GameTimer.Instance.ticks) + m_Forge.GetFuelInStorage();
			TimeCounter.text = string.Format(Localization.Get("forgeFuelBurnTime"), 
			                                 (val / 60), 
			                                 (val % 60).ToString("D2"));
		}
		else if (GridType == EnumForgeGridType.Input)
		{
			
			
			string str = getCurMetalCategory();
			// A category such as abc becomes the localization key forgeInputAbc; with no category
			// the type label stays empty.
			str = str == null ? string.Empty : "forgeInput" + char.ToUpper(str[0]) + str.Substring(1);
			// Metal waiting plus metal already in the forge, divided by 16: 40 shows as 2.5.
			float weight = (float)(m_Forge.GetInputWeight() + m_Forge.GetCurrentMetalInForge(GameTimer.Instance.ticks)) / 16f;
			lbl_InputWeight.text = string.Format(Localization.Get("forgeInputWeight"), weight.ToString("0.0"));
			lbl_MetalType.text = string.Format(Localization.Get("forgeInputType"), (str == null) ? string.Empty : (Localization.Exists(str) ? Localization.Get(str) : string.Empty));
		}
		else if (GridType == EnumForgeGridType.Mold)
		{
            // A rise in fuel left means a new fuel item started, so the burn fill snaps to full;
            // it snaps to empty when fuel runs out.
            if (m_Forge.GetFuelLeft(GameTimer.Instance.ticks) > m_iLastFuelLeft)
            {
                BurningItem.fillAmount = 1f;
            }
            if (m_Forge.GetFuelLeft(GameTimer.Instance.ticks) == 0)
            {
                BurningItem.fillAmount = 0f;
            }
            m_iLastFuelLeft = m_Forge.GetFuelLeft(GameTimer.Instance.ticks);
            // The fill then eases toward fuel left over the burning item's fuel value, closing a
            // Time.deltaTime share of the gap each frame.
            BurningItem.fillAmount = Mathf.Lerp(BurningItem.fillAmount, (float)m_Forge.GetFuelLeft(GameTimer.Instance.ticks) / (float)m_BurningFuelValue, Time.deltaTime);
            float forgedFraction = 0f;
            if (m_Forge.GetOutputWeight() != 0)
            {
                // Metal forged falling below last frame's value means a new batch began, so the
                // fill restarts from zero.
                if (m_Forge.GetMetalForgedSoFar(GameTimer.Instance.ticks) < m_iLastMetalForged)
                {
                    ProductContainer.fillAmount = forgedFraction;
                }
                m_iLastMetalForged = m_Forge.GetMetalForgedSoFar(GameTimer.Instance.ticks);
                // For example, 48 forged of a 64 output weight gives 0.75, which the filled sprite
                // approaches gradually while the percentage sprite takes it at once.
                forgedFraction = (float)m_Forge.GetMetalForgedSoFar(GameTimer.Instance.ticks) / (float)m_Forge.GetOutputWeight();
                ProductContainer.fillAmount = Mathf.Lerp(ProductContainer.fillAmount, forgedFraction, Time.deltaTime);
                lbl_MoldCapacity.text = string.Format(Localization.Get("forgeMoldCapacity"), ((float)m_Forge.GetOutputWeight() / 16f).ToString("F1"));
                lbl_MoldCapacity.gameObject.SetActive(true);
                // Mold time is rounded and shown split by 60, so 125 shows as 2 and 05.
                int moldTimeNeeded = Mathf.RoundToInt(m_Forge.GetMoldTimeNeeded(GameTimer.Instance.ticks));
                lbl_MoldTime.text = string.Format(Localization.Get("forgeMoldTime"), (moldTimeNeeded / 60).ToString(), (moldTimeNeeded % 60).ToString("D2"));
                lbl_MoldTime.gameObject.SetActive(true);
            }
            else
            {
                ProductContainer.fillAmount = 0f;
                lbl_MoldCapacity.gameObject.SetActive(false);
                lbl_MoldTime.gameObject.SetActive(false);
            }
            PreviewProgressPercent.fillAmount = forgedFraction;
		}
	}
	
	
	
	/// <summary>
	/// Returns the ForgeCategory of the material of the mold's target item, or null when the mold
	/// has no class, has no target, or its target has no material.
	/// </summary>
	private string getCurMetalCategory()
	{
		ItemValue item = m_Forge.GetMold().itemValue;
		ItemClass itemClass = ItemClass.GetForId(item.type);
		if (itemClass != null && itemClass.MoldTarget != null)
		{
			ItemClass targetClass = ItemClass.GetForId(ItemClass.list[item.type].MoldTarget.Id);
			if (targetClass.MadeOfMaterial != null)
			{
				return targetClass.MadeOfMaterial.ForgeCategory;
			}
		}
		return null;
	}
	
	public void SetTileEntityForge(TileEntityForge _te)
	{
		// Unbinding with null removes this grid from the old forge's listeners. A listener is only
		// added when no forge was held, so binding a forge follows an unbind.
		if (_te == null)
		{
			if (m_Forge != null)
			{
				m_Forge.listeners.Remove(this);
			}
		}
		if (_te != null && m_Forge == null)
		{
			_te.listeners.Add(this);
		}
		m_Forge = _te;
	}
	
	public override void OnItemRemoved(int _idx)
	{
		base.OnItemRemoved(_idx);
        if (GridType == EnumForgeGridType.Mold)
        {
            // Taking the mold out while metal is waiting ejects every input stack. Each non-empty
            // stack is dropped through the server halfway between the local player and the forge
            // and then cleared, and the emptied array is written back.
            if (items[0].IsEmpty() && m_Forge.GetInputWeight() > 0)
            {
                ItemStack[] input = m_Forge.GetInput();
                EntityPlayer localPlayer = gameManager.World.GetLocalPlayer();
                // Midpoint example: a player at (0,0,0) and a forge at (4,0,2) give a drop at
                // (2,0,1).
                Vector3 position = localPlayer.GetPosition() + (m_Forge.ToWorldPos().ToVector3() - localPlayer.GetPosition()) / 2f;
                for (int i = 0; i < input.Length; i++)
                {
                    if (!input[i].IsEmpty())
                    {
                        gameManager.ItemDropServer(input[i], position, Vector3.zero, localPlayer.entityId, 60f);
                        input[i].Clear();
                    }
                }
                m_Forge.SetInput(input, false);
            }
        }
        // Any finished output is dropped the same way once the mold slot is empty.
        if (GridType == EnumForgeGridType.Mold && items[0].IsEmpty())
        {
            if (!m_Forge.GetOutput().IsEmpty())
            {
                ItemStack output = m_Forge.GetOutput();
                EntityPlayer localPlayer = gameManager.World.GetLocalPlayer();
                Vector3 position = localPlayer.GetPosition() + (m_Forge.ToWorldPos().ToVector3() - localPlayer.GetPosition()) / 2f;
                gameManager.ItemDropServer(output, position, Vector3.zero, localPlayer.entityId, 60f);
                output.Clear();
                m_Forge.SetOutput(output, false);
            }
        }
		updateGridStatus();
	}
	
	public override void OnItemAdded(int _idx, ItemStack _itemStack)
	{
		base.OnItemAdded(_idx, _itemStack);
        // The hints read the forge before updateGridStatus writes this grid's items into it, and
        // they pass tick 0 to the forge's timed getters.
        switch (GridType)
        {
            case EnumForgeGridType.Fuel:
                // When fuel is added, the hint asks for a mold first. Otherwise it asks for metal
                // when forged, in-forge and waiting metal together fall short of the output
                // weight.
                if (m_Forge.GetMold().IsEmpty())
                {
                    gameManager.ShowTooltip(Localization.Get("ttForgeMoldRequired"));
                }
                else if (m_Forge.GetMetalForgedSoFar(0uL) + m_Forge.GetCurrentMetalInForge(0uL) + m_Forge.GetInputWeight() < m_Forge.GetOutputWeight())
                {
                    gameManager.ShowTooltip(Localization.Get("ttForgeMetalRequired"));
                }
                break;
            case EnumForgeGridType.Input:
                if (m_Forge.GetFuelLeft(0uL) + m_Forge.GetFuelInStorage() == 0)
                {
                    gameManager.ShowTooltip(Localization.Get("ttForgeFuelRequired"));
                }
                else if (m_Forge.GetMold().IsEmpty())
                {
                    gameManager.ShowTooltip(Localization.Get("ttForgeMoldRequired"));
                }
                m_World.GetLocalPlayer().PlayLocalOneShot("Forge/forge_place_metal");
                break;
            case EnumForgeGridType.Mold:
                // When a mold is added, the fuel hint comes first; otherwise the metal hint shows
                // when there is no metal at all or less than the output weight.
                if (m_Forge.GetFuelLeft(0uL) + m_Forge.GetFuelInStorage() == 0)
                {
                    gameManager.ShowTooltip(Localization.Get("ttForgeFuelRequired"));
                }
                else if (m_Forge.GetMetalForgedSoFar(0uL) + m_Forge.GetCurrentMetalInForge(0uL) + m_Forge.GetInputWeight() == 0 || m_Forge.GetMetalForgedSoFar(0uL) + m_Forge.GetCurrentMetalInForge(0uL) + m_Forge.GetInputWeight() < m_Forge.GetOutputWeight())
                {
                    gameManager.ShowTooltip(Localization.Get("ttForgeMetalRequired"));
                }
                m_World.GetLocalPlayer().PlayLocalOneShot("Forge/forge_place_mold");
                break;
        }
		updateGridStatus();
	}

    private void displayMold(ItemValue _mold)
    {
        if (!_mold.IsEmpty())
        {
            // The preview and filled sprites both show the mold target's icon, tinted with the
            // mold's own tint; the preview is drawn at half alpha behind the fully opaque fill.
            ItemClass targetClass = ItemClass.GetForId(ItemClass.list[_mold.type].MoldTarget.Id);
            TargetProduct.spriteName = targetClass.GetIconName();
            ProductContainer.spriteName = targetClass.GetIconName();
            Color iconTint = ItemClass.GetForId(_mold.type).GetIconTint();
            TargetProduct.color = iconTint;
            ProductContainer.color = iconTint;
            TargetProduct.alpha = 0.5f;
            ProductContainer.alpha = 1f;
        }
        else
        {
            // An empty mold hides both sprites through alpha rather than by deactivating them.
            TargetProduct.alpha = 0f;
            ProductContainer.alpha = 0f;
        }
    }
	
	private void setContent(int _flags)
	{
		if (m_Forge == null)
		{
			return;
		}
		// Bit 1 of _flags triggers the burn-fuel sound for the fuel grid; OnTileEntityChanged
		// passes its data value straight in as these flags.
		if ((GridType == EnumForgeGridType.Fuel))
		{
            int left = m_Forge.GetFuelLeft(0uL) + m_Forge.GetFuelInStorage();
            if (left > 0)
            {
                if (!LitTexture.gameObject.activeSelf)
                {
                    LitTexture.gameObject.SetActive(true);
                }
            }
            // The fire-die sound only plays when the lit texture goes from shown to hidden, not on
            // every refresh with no fuel.
            if (left == 0)
            {
                if (LitTexture.gameObject.activeSelf)
                {
                    LitTexture.gameObject.SetActive(false);
                    m_World.audioManager.PlayLocalOneShot(m_World.GetLocalPlayer().entityId, "Forge/forge_fire_die");
                }
            }
			SetContent(m_Forge.GetFuel());
			if ((_flags & 1) != 0)
			{
				m_World.audioManager.PlayLocalOneShot(m_World.GetLocalPlayer().entityId, "Forge/forge_burn_fuel");
			}
		}
		else if ((GridType == EnumForgeGridType.Input))
		{
			SetContent(m_Forge.GetInput());
			checkCategory();
		}
		else if ((GridType == EnumForgeGridType.Mold))
		{
            ItemStack mold_slot = m_Forge.GetMold();
            SetContent(new ItemStack[] {mold_slot});
            displayMold(m_Forge.GetMold().itemValue);
            ItemValue burning_value = m_Forge.GetBurningItemValue();
            if (!burning_value.IsEmpty())
            {
                BurningItem.spriteName = ItemClass.GetForId(burning_value.type).GetIconName();
                Color iconTint = ItemClass.GetForId(burning_value.type).GetIconTint();
                BurningItem.color = iconTint;
                BurningItem.gameObject.SetActive(true);
                m_BurningFuelValue = ItemClass.GetFuelValue(burning_value);
            }
            else
            {
                BurningItem.gameObject.SetActive(false);
            }
		}
		else if ((GridType == EnumForgeGridType.Output))
		{
			SetContent(new ItemStack[] {
					m_Forge.GetOutput()
			});
		}
	}
	
	private void checkCategory()
	{
		// m_Needed_Mold_Type becomes the ForgeCategory of the mold target's material, or null when
		// the mold slot is empty or the mold has no target.
		ItemStack mold = m_Forge.GetMold();
		if (!mold.itemValue.IsEmpty())
		{
			if (ItemClass.GetForId(mold.itemValue.type).MoldTarget != null)
			{
				m_Needed_Mold_Type = ItemClass.GetForId(ItemClass.list[mold.itemValue.type].MoldTarget.Id).MadeOfMaterial.ForgeCategory;
				return;
			}
		}
		m_Needed_Mold_Type = null;
	}
	
	private void updateGridStatus()
	{
		if (m_Forge == null)
		{
			return;
		}
		if ((GridType == EnumForgeGridType.Fuel))
		{
			// Notifications are suspended around each write, so any change event the forge raises
			// for this write is not copied back into the grid.
			m_SuspendNotifications = true;
			
			m_Forge.SetFuel(items);
			m_SuspendNotifications = false;
			
		}
		else if ((GridType == EnumForgeGridType.Input))
		{
			m_SuspendNotifications = true;
			m_Forge.SetInput(items, true);
			m_SuspendNotifications = false;
			checkCategory();
		}
		else if ((GridType == EnumForgeGridType.Mold))
		{
			m_SuspendNotifications = true;
			m_Forge.SetMold(items[0]);
            // The preview follows the grid's own item at once, since the forge notification for
            // this write is suspended.
            displayMold(items[0].itemValue);
			m_SuspendNotifications = false;
		}
		else if ((GridType == EnumForgeGridType.Output))
		{
			m_SuspendNotifications = true;
			m_Forge.SetOutput(items[0], true);
			m_SuspendNotifications = false;
		}
	}
	
	public void OnTileEntityChanged(TileEntity _te, int _dataObject)
	{
		if (!m_SuspendNotifications)
		{
			setContent(_dataObject);
		}
	}
	
}
