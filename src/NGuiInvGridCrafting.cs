/*
 * Drives a crafting grid window: items placed in the grid are matched to a recipe, or to a repair
 * or scrap stub recipe, and the output preview, count and time labels are refreshed to match.
 * Update then counts the recipe timer down and hands finished items to the player's bag or belt,
 * dropping on the ground whatever does not fit. A separate output grid works in reverse: an item
 * placed there is broken down into its parts or its scrap ingredients, and breakDownType records
 * which, which in turn limits dropping and stack splitting in this grid. Initialize must run
 * before use, since it wires the output grid listener, the labels and sprites, and the bag and
 * belt grids that most methods dereference. State passes between methods through fields such as
 * currentRecipeToCraft, currentRecipeTimer, totalLeftToCraft, isCrafting and lastWorldTick, and
 * GetCraftingData and SetCraftingData carry that state across a close and reopen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NGuiInvGridCrafting : NGuiInvGrid, INGuiButtonOnClick, IInvGridChangedListener
{
	/// <summary>
	/// Set by Initialize, not by Awake, so it stays null until Initialize has run.
	/// </summary>
	public static NGuiInvGridCrafting Instance;

	public Transform CraftedGrid;
	public Transform RecipeList;

	public Transform btnCraft;

	public Transform sprPreview;
	public Transform sprPreviewFilled;
	public Transform sprPreviewPercentage;
	public Transform lblTimeValue;
	public Transform lblCountValue;
	public Transform lblOutput;

	/// <summary>
	/// Output slot grid. Initialize replaces it with the component on CraftedGrid when that is set,
	/// and registers this window as its change listener.
	/// </summary>
	public NGuiInvGridCrafted uiInvGridCraftedItem;
	/// <summary>
	/// Bag and belt grids that returned or crafted items go to; Initialize overwrites both from the
	/// craftable list's references when those are present.
	/// </summary>
	public NGuiInvGrid uiBag;
	public NGuiInvGrid uiQuickAccess;

	private UISprite previewSprite;
	private UISprite previewSpriteFilled;
	private UISprite previewSpritePercentage;
	private UILabel timeValue;
	private UILabel recipeCountValue;
	private UILabel outputRecipeValue;
	private NGuiListCraftableItems craftableItems;
	private GameManager gameManager;
	/// <summary>
	/// True from StartCrafting until the run finishes or becomes invalid. While it is true,
	/// UpdateCraftedItem keeps the current recipe instead of re-detecting one from the grid.
	/// </summary>
	private bool isCrafting;
	/// <summary>
	/// World tick at which the timer was last advanced; Update converts the ticks elapsed since
	/// then to whole seconds, at 20 ticks per second.
	/// </summary>
	private ulong lastWorldTick;
	/// <summary>
	/// Number of recipe runs still to make; each run yields currentRecipeToCraft.count items.
	/// </summary>
	private int totalLeftToCraft;
	/// <summary>
	/// Seconds left on the current run. The value -1 marks it as unset, which resetTimers replaces
	/// with the full recipe time.
	/// </summary>
	private float currentRecipeTimer;
	private Recipe currentRecipeToCraft;
	private Recipe lastRecipeToCraft;
	/// <summary>
	/// Repaired copy prepared by repairItemUsingTool; setOutputItem hands it out in place of a
	/// freshly created item and then resets it to None.
	/// </summary>
	private ItemValue repairedItem;
    /// <summary>
    /// Breakdown mode set when an item is placed in the output grid. It governs IsDropEnabled,
    /// CanSplitStack and how grid edits clear the output.
    /// </summary>
    private BreakdownType breakDownType;

    private Recipe lastRecipePreview;

	private bool newItemCrafted;
	/// <summary>
	/// Set by UpdateCraftedItem when the recipe grants experience; read by updateExp.
	/// </summary>
	private bool gainsExp;
	/// <summary>
	/// One-shot flag: when set, the next UpdateCraftedItem keeps the recipe chosen from the list
	/// instead of detecting one from the grid, then clears the flag.
	/// </summary>
	private bool isRecipeFromList;
	/// <summary>
	/// Realtime value before which further Craft button clicks are ignored.
	/// </summary>
	private float lastClicked;

	public BreakdownType ItemBreakDownType { get { return breakDownType; } }

	/// <summary>
	/// None is normal crafting. Part means a weapon in the output slot has been split into its
	/// parts and attachments in the grid. Recipe means a scrapable item's recipe ingredients have
	/// been laid out in the grid.
	/// </summary>
	public enum BreakdownType
	{
		None,
		Part,
		Recipe,
	}

    public enum UpdateCraftedItemReason
    {
        None,
        CraftingAdded,
        CraftingRemoved,
        CraftedRemoved,
    }

	/// <summary>
	/// Subscribes to world changes so that stale recipe references are dropped when a different
	/// world loads.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		breakDownType = BreakdownType.None;
		GameManager.Instance.OnWorldChanged += World_OnWorldChanged;
	}

	/// <summary>
	/// Wires every optional child component. The craftable list taken from RecipeList is
	/// dereferenced at the end, so RecipeList has to be assigned.
	/// </summary>
	public void Initialize()
	{
		Instance = this;
		gameManager = (GameManager)UnityEngine.Object.FindObjectOfType(typeof(GameManager));
		grid = base.transform.Find("GridPanel/UIGrid");

		uiGrid = grid.gameObject.GetComponent<UIGrid>();

		// Makes the UIGrid wrap at the same column count the crafting logic uses for CraftingGrid.
		uiGrid.maxPerLine = col;

		ItemStack[] inputItems = GetItemStack();
		ItemStack[] outputItems = uiInvGridCraftedItem.GetItemStack();

		if(CraftedGrid)
		{
			uiInvGridCraftedItem = CraftedGrid.GetComponent<NGuiInvGridCrafted>();
            uiInvGridCraftedItem.AddChangeListener(this);
		}

		if(RecipeList)
		{
			craftableItems = RecipeList.GetComponent<NGuiListCraftableItems>();
		}

		if(btnCraft)
		{
			btnCraft.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}

		if(sprPreview)
		{
			previewSprite = sprPreview.GetComponent<UISprite>();
		}

		if(sprPreviewFilled)
		{
			previewSpriteFilled = sprPreviewFilled.GetComponent<UISprite>();
		}

		if(sprPreviewPercentage)
		{
			previewSpritePercentage = sprPreviewPercentage.GetComponent<UISprite>();
		}

		if(lblCountValue)
		{
			recipeCountValue = lblCountValue.GetComponent<UILabel>();
		}

		if(lblTimeValue)
		{
			timeValue = lblTimeValue.GetComponent<UILabel>();
		}

		if(lblOutput)
		{
			outputRecipeValue = lblOutput.GetComponent<UILabel>();
		}

		if(craftableItems.InvGridBag != null)
		{
			uiBag = craftableItems.InvGridBag.GetComponent<NGuiInvGrid>();
		}
		if(craftableItems.InvGridQuickAccess != null)
		{
			uiQuickAccess = craftableItems.InvGridQuickAccess.GetComponent<NGuiInvGrid>();
		}
	}

	/// <summary>
	/// Rebuilds the UI on reopening. A user-placed weapon in the output slot is broken down again;
	/// otherwise the preview is hidden, or the current recipe is refreshed while its timer is kept.
	/// </summary>
	protected void OnEnable()
	{
		UpdateContent();
		uiInvGridCraftedItem.UpdateContent();

        if (breakDownType == BreakdownType.Part)
        {
            // Only an item the user placed in the output slot is broken down again; crafted output
            // is left as it is.
            if (uiInvGridCraftedItem.IsItemPlacedByUser())
            {
                if (!uiInvGridCraftedItem.GetItemStack()[0].IsEmpty())
                {
                    Recipe recipe = CraftingManager.GetFirstWeaponPartRecipe(uiInvGridCraftedItem.GetItemStack()[0].itemValue);
                    currentRecipeToCraft = recipe;

                    if (recipe != null)
                    {
                        breakDownPartBasedItem(recipe);
                        updateGridBackgroundForRecipePreview(recipe);
                        return;
                    }

                    updateGridBackgroundForRecipe(false);
                    return;
                }
            }
        }

        if (currentRecipeToCraft == null)
        {
            previewSprite.gameObject.SetActive(false);
            previewSpriteFilled.gameObject.SetActive(false);
            currentRecipeTimer = -1;
        }
        else
        {
            // UpdateCraftedItem reloads currentRecipeTimer with the full recipe time when not
            // crafting, so the cached value is restored to keep a run's progress.
            float cachedTime = currentRecipeTimer;

            UpdateCraftedItem();
            currentRecipeTimer = cachedTime;
        }
		updateGridBackgroundForRecipe(false);
    }

	protected override void createSlots()
	{
		base.createSlots();
		updateGridBackgroundForRecipe(false);
	}

	/// <summary>
	/// Editing a stack count after a recipe breakdown commits to it: the output slot is emptied,
	/// the edited count is kept, and the mode returns to None.
	/// </summary>
	public override void OnItemCountChanged(int _idx, int _count)
	{
		base.OnItemCountChanged(_idx, _count);
        if(breakDownType == BreakdownType.Recipe)
        {
            uiInvGridCraftedItem.GetItemStack()[0] = ItemStack.Empty.Clone();
            uiInvGridCraftedItem.UpdateContent();
            items[_idx].count = _count;
            UpdateContent();
            breakDownType = BreakdownType.None;
        }
	}

	/// <summary>
	/// Removing anything during a breakdown empties the output slot and ends the breakdown. If the
	/// remaining grid can no longer make the current recipe, crafting stops and the preview,
	/// timers, count and name are reset.
	/// </summary>
	public override void OnItemRemoved(int _idx)
	{
        base.OnItemRemoved(_idx);

        if (breakDownType != BreakdownType.None)
        {

            uiInvGridCraftedItem.ClearItemStack();
            uiInvGridCraftedItem.UpdateContent();
            breakDownType = BreakdownType.None;
        }

        // CraftingGrid reads the flat items array as col by row cells.
        CraftingGrid craftingGrid = new CraftingGrid(items, col, row);
        if (currentRecipeToCraft == null || !craftingGrid.CanCraft(currentRecipeToCraft))
        {
            isCrafting = false;
            previewSpriteFilled.fillAmount = 0;
            previewSpritePercentage.fillAmount = 0;
            previewSprite.gameObject.SetActive(false);
            previewSpriteFilled.gameObject.SetActive(false);
            resetTimers();
            resetOutputCount();
            resetCurrentRecipe();
            setRecipeName();
        }
	}

	/// <summary>
	/// Adding to the grid during a part breakdown discards the weapon in the output slot, and the
	/// recipe is then re-detected from the new grid contents.
	/// </summary>
	public override void OnItemAdded(int _idx, ItemStack _itemStack)
	{
		base.OnItemAdded(_idx, _itemStack);
        if (breakDownType == BreakdownType.Part)
        {

            uiInvGridCraftedItem.ClearItemStack();
            uiInvGridCraftedItem.UpdateContent();
            breakDownType = BreakdownType.None;
        }
        UpdateCraftedItem();
	}

	public Recipe GetCraftableRecipe()
	{
		return currentRecipeToCraft;
	}

	/// <summary>
	/// True when any grid slot's item type equals the output slot's item type; empty slots are
	/// compared by their type as well.
	/// </summary>
	protected bool inputMatchesOutput()
	{
		foreach(ItemStack stack in items)
		{
			if(stack.itemValue.type.Equals(uiInvGridCraftedItem.GetItemStack()[0].itemValue.type))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the first non-empty grid item, or a fresh None value when the grid is empty.
	/// </summary>
	protected ItemValue matchingInputItem()
	{
		foreach(ItemStack stack in items)
		{
			if(!stack.itemValue.IsEmpty())
			{
				return stack.itemValue;
			}
		}
		return ItemValue.None.Clone();
	}

	/// <summary>
	/// Applies the CraftTimer game setting: 0 makes crafting instant, 2 halves the time, and any
	/// other value keeps it. For example, a craftingTime of 10 becomes 5 under setting 2. The
	/// result is -1 when there is no recipe.
	/// </summary>
	protected float GetModifiedRecipeTime()
	{
		float recipeTime = -1f;

		if(currentRecipeToCraft != null)
		{
			recipeTime = currentRecipeToCraft.craftingTime;

			if(GameStats.GetInt(EnumGameStats.CraftTimer) == 0)
			{
				recipeTime = 0f;
			}
			else if(GameStats.GetInt(EnumGameStats.CraftTimer) == 2)
			{
				recipeTime = recipeTime / 2;
			}
		}

		return recipeTime;
	}

	/// <summary>
	/// With no recipe, shows 0:00 and clears the timer and count. The tick base is always moved to
	/// now, and an unset timer (-1) is loaded with the full recipe time, which stays -1 while no
	/// recipe is set.
	/// </summary>
	protected void resetTimers()
	{
		if(currentRecipeToCraft == null)
		{
			timeValue.text = string.Format("{0}:{1}{2}", 0, 0, 0);
			currentRecipeTimer = -1;
			totalLeftToCraft = 0;
		}

		lastWorldTick = GameTimer.Instance.ticks;

		if(currentRecipeTimer == -1)
		{
			currentRecipeTimer = GetModifiedRecipeTime();
		}
	}

	protected void resetOutputCount()
	{
		if(currentRecipeToCraft == null)
		{
			recipeCountValue.text = "0";
		}
	}

	protected void resetCurrentRecipe()
	{
		previewSpriteFilled.fillAmount = 0;
		previewSpritePercentage.fillAmount = 0;
		currentRecipeToCraft = null;
		previewSprite.gameObject.SetActive(false);
		previewSpriteFilled.gameObject.SetActive(false);
	}

	/// <summary>
	/// Stops crafting when the recipe is gone or the grid is empty, and resets the timers and count
	/// in that case. Update returns early on false.
	/// </summary>
	protected bool checkIsCraftingValid()
	{
		isCrafting &= currentRecipeToCraft != null && !IsItemStackEmpty();

		if(!isCrafting)
		{
			resetTimers();
			resetOutputCount();
		}

		return isCrafting;
	}

	/// <summary>
	/// While crafting, output that is of a different type or cannot stack with the recipe's product
	/// is moved to the bag or belt, and true is returned. Otherwise it lazily initialises the tick
	/// base.
	/// </summary>
	protected bool checkIsOutputValid()
	{
		setRecipeName();

		if(isCrafting)
		{
			if(!isOutputEmpty())
			{
				if(!checkOutputMatchesAndCanStack())
				{
					gameManager.ShowTooltip("已将物品放入背包.");
					putOutputInBagOrQuickAccess();
					return true;
				}
			}
		}

		if(lastWorldTick == 0)
		{
			lastWorldTick = GameTimer.Instance.ticks;
		}
		return false;
	}

	/// <summary>
	/// Assumes currentRecipeToCraft is not null; requires the output slot to hold the recipe's
	/// product type and that type to be stackable.
	/// </summary>
	protected bool checkOutputMatchesAndCanStack()
	{
		bool outputItemMatches = currentRecipeToCraft.itemValueType == uiInvGridCraftedItem.GetItemStack()[0].itemValue.type;
		outputItemMatches &= ItemClass.list[currentRecipeToCraft.itemValueType].CanStack();
		return outputItemMatches;
	}

	protected void setRecipeName()
	{
		if(currentRecipeToCraft == null)
		{
			outputRecipeValue.text = string.Empty;
			return;
		}

		outputRecipeValue.text = Localization.Get(currentRecipeToCraft.GetName());
	}

	/// <summary>
	/// Completes one or more runs: builds the product (repaired item, part-based item or new item
	/// with quality), removes the ingredients, delivers the items and then either schedules the
	/// next run or resets.
	/// </summary>
	protected void setOutputItem()
	{
		var craftedItem = ItemValue.None.Clone();
		bool isRepaired = false;

		// The repair path hands out the repaired copy, clears repairedItem so it is only handed
		// out once, and awards crafting skill experience.
		if(repairedItem != null)
		{
			if(!repairedItem.IsEmpty() && !repairedItem.Equals(ItemValue.None))
			{
				craftedItem = repairedItem.Clone();
				repairedItem = ItemValue.None.Clone();
				if (gameManager.World.GetLocalPlayer().Skills != null)
				{
					Skill skill = gameManager.World.GetLocalPlayer().Skills.GetSkill(craftedItem.type, false);
					ItemClass itemClass = ItemClass.GetForId(craftedItem.type);
					if (skill != null && itemClass != null)
					{
						skill.AddExperience(itemClass.CraftingSkillExp, true, -1, true);
					}
				}
				isRepaired = true;
			}
		}

		if (!isRepaired)
		{
			craftedItem = new ItemValue(currentRecipeToCraft.itemValueType, false);

			// Each part slot i takes the first grid item whose class Part value equals i, so the
			// grid's parts decide the weapon's parts.
			if (ItemClass.GetForId(craftedItem.type).HasParts)
			{
				for (int i = 0; i < craftedItem.Parts.Length; i++)
				{
					for (int j = 0; j < items.Length; j++)
					{
						if (items[j].IsEmpty())
						{
							continue;
						}
						if ((int)ItemClass.GetForId(items[j].itemValue.type).Part == i)
						{
							craftedItem.Parts[i] = items[j].itemValue.Clone();
							break;
						}
					}
				}
				// Grid items matching a recipe ingredient with count 0 become attachments. The
				// attachment array grows by one per match, and one unit of that grid stack is
				// consumed.
				for (int k = 0; k < items.Length; k++)
				{
					if (items[k].IsEmpty())
					{
						continue;
					}
					for (int l = 0; l < currentRecipeToCraft.ingredients.Count; l++)
					{
						ItemStack itemStack = currentRecipeToCraft.ingredients[l];
						if (itemStack.itemValue.type != items[k].itemValue.type || itemStack.count != 0)
						{
							continue;
						}
						int attachmentCount = craftedItem.Attachments.Length;
						ItemValue[] attachments = new ItemValue[attachmentCount + 1];
						for (int m = 0; m < attachmentCount; m++)
						{
							attachments[m] = craftedItem.Attachments[m].Clone();
						}
						attachments[attachmentCount] = items[k].itemValue.Clone();
						craftedItem.Attachments = attachments;
						items[k].count--;
						if (items[k].count == 0)
						{
							items[k].Clear();
						}
						break;
					}
				}
			}
			else
			{
				// Quality comes from crafting skill: (Level - 1) * 6 + (int)(PercentThisLevel *
				// 6), so level 3 at 50% gives 12 + 3 = 15. Without the skill it is player level *
				// 10 plus a random 0 to 49. The result is clamped to 1 to 600.
				float quality = 0f;
				if (ItemClass.GetForId(craftedItem.type).HasQuality)
				{
					var skill = gameManager.World.GetLocalPlayer().Skills.GetSkill(craftedItem.type, false);
					var itemClass = ItemClass.GetForId(craftedItem.type);
					if (skill != null && itemClass != null)
					{
						quality = (float)(skill.Level - 1) * 6 + (int)(skill.PercentThisLevel * 6);
						skill.AddExperience(itemClass.CraftingSkillExp, true, -1, true);
					}
					else
					{
						quality = gameManager.World.GetLocalPlayer().GetLevel() * 10 + UnityEngine.Random.Range(0, 50);
					}
					craftedItem.Quality = Mathf.Clamp((int)quality, 1, 600);
				}
			}
		}

		// With instant crafting every remaining run completes at once. Otherwise one run plus one
		// more per full recipe time overshot: a timer at -7 with a 5 second recipe gives 1 + 2 = 3
		// runs, capped at totalLeftToCraft.
		int itemsCraftedNow;

		if (GetModifiedRecipeTime() == 0f)
		{
			itemsCraftedNow = totalLeftToCraft;
		}
		else
		{
			itemsCraftedNow = 1;
			itemsCraftedNow += (int)System.Math.Truncate(Mathf.Abs(currentRecipeTimer) / GetModifiedRecipeTime());
			itemsCraftedNow = Mathf.Clamp(itemsCraftedNow, 0, totalLeftToCraft);
		}

		// Removes the ingredients for exactly the number of runs completed, then pushes the
		// changed items back into the grid UI.
		CraftingGrid grid = new CraftingGrid(items, col, row);
		grid.Remove(currentRecipeToCraft, itemsCraftedNow);

		SetContent(items);

		// Output is delivered in full stacks first, then the remainder; 25 items with a stack size
		// of 10 go out as 10, 10 and 5.
		int countToCreate = itemsCraftedNow * currentRecipeToCraft.count;
		int stackSize = ItemClass.GetForId(currentRecipeToCraft.itemValueType).Stacknumber.Value;
		while(countToCreate > stackSize)
		{
			putItemStackInBagOrQuickAccess(new ItemStack(craftedItem.Clone(), stackSize));
			countToCreate -= stackSize;

			// Items with quality get a fresh quality roll, and experience is added, for each full
			// stack handed out.
			if(ItemClass.GetForId(craftedItem.type).HasQuality)
			{
				var skill = gameManager.World.GetLocalPlayer().Skills.GetSkill(craftedItem.type, false);
				var itemClass = ItemClass.GetForId(craftedItem.type);
				float quality = 0f;
				if (skill != null && itemClass != null)
				{
					quality = (float)(skill.Level - 1) * 6 + (int)(skill.PercentThisLevel * 6);
					skill.AddExperience(itemClass.CraftingSkillExp, true, -1, true);
				}
				else
				{
					quality = gameManager.World.GetLocalPlayer().GetLevel() * 10 + UnityEngine.Random.Range(0, 50);
				}
				craftedItem.Quality = Mathf.Clamp((int)quality, 1, 600);
			}
		}

		if(countToCreate > 0)
		{
			putItemStackInBagOrQuickAccess(new ItemStack(craftedItem.Clone(), countToCreate));
		}

		totalLeftToCraft -= itemsCraftedNow;

		// Sound, experience and the recipe list refresh happen only when at least one run
		// completed this call.
		if(itemsCraftedNow > 0)
		{
			gameManager.World.audioManager.PlayLocalOneShot(gameManager.World.GetLocalPlayerId(), "Crafting/craft_complete_item");
			updateExp(itemsCraftedNow);

			craftableItems.RefreshCraftableItems();
		}

		// Before the next timed run, checks that one more run's output fits. If it does not,
		// crafting stops; if it does, the timer restarts at the full recipe time.
		if(totalLeftToCraft > 0)
		{
			if(GetModifiedRecipeTime() != 0)
			{
				ItemStack itemStackToCreate = new ItemStack(craftedItem.Clone(), currentRecipeToCraft.count);
				if(!canPlaceItemStackInBagOrQuickAccess(itemStackToCreate, true))
				{
					isCrafting = false;
				}
				else
				{
					currentRecipeTimer = GetModifiedRecipeTime();
				}
			}
		}
		else if(totalLeftToCraft == 0)
		{
			// When every run is done, all crafting state is reset and the recipe is re-detected
			// from whatever is left in the grid.
			isCrafting = false;
			currentRecipeTimer = -1;
			resetCurrentRecipe();
			resetTimers();
			resetOutputCount();
			UpdateCraftedItem();
		}
	}

	/// <summary>
	/// The first craft of a recipe not yet on the crafted list adds and unlocks it and is excluded
	/// from experience, so 3 crafts then give 2 * craftExpGain.
	/// </summary>
	protected void updateExp(int craftCount)
	{
		if(currentRecipeToCraft != null)
		{
			if(craftableItems != null)
			{
				if(newItemCrafted)
				{
					craftableItems.AddRecipe(currentRecipeToCraft);
					craftableItems.UnlockRecipe(currentRecipeToCraft);
					newItemCrafted = false;
					craftCount--;
				}

				if(gainsExp && craftCount > 0)
				{
					gameManager.World.GetLocalPlayer().AddExp(currentRecipeToCraft.craftExpGain * craftCount);
				}
			}
		}
	}

	/// <summary>
	/// Counts how many runs the grid supports by running the removal on a cloned stack array; zero
	/// or less stops crafting and clears the recipe.
	/// </summary>
	protected void UpdateCraftingCount()
	{
		var grid = new CraftingGrid(items, col, row);
		totalLeftToCraft = grid.CanCraft(currentRecipeToCraft) ? currentRecipeToCraft.RemoveRecipeFromItemStack(ItemStack.Clone(items), -1) : 0;

		if(totalLeftToCraft <= 0)
		{
			isCrafting = false;
			resetCurrentRecipe();
		}
	}

	protected ulong getTicksPassed()
	{
		return GameTimer.Instance.ticks - lastWorldTick;
	}

	/// <summary>
	/// Whole seconds (ticks / 20, integer division) since lastWorldTick, minus this frame's
	/// deltaTime.
	/// </summary>
	protected float getSecondsPassed()
	{
		return ((float)(getTicksPassed() / 20ul)) - Time.deltaTime;
	}

	protected float getTimeLeft()
	{
		// Remainder of elapsed seconds within one recipe run; for example, 23 seconds with a 10
		// second recipe gives 3. It is 0 for instant recipes.
		return GetModifiedRecipeTime() != 0f ? getSecondsPassed() % GetModifiedRecipeTime() : 0f;
	}

	protected int getInstantCraftAmount()
	{
		// Whole runs that elapsed time covers, or 64 when the recipe is instant.
		return (int)(GetModifiedRecipeTime() != 0f ? getSecondsPassed() / GetModifiedRecipeTime() : 64);
	}

	protected int getTotalLeftToCraft()
	{
		return totalLeftToCraft;
	}

	protected void updateOutputPreview()
	{
		if(isCrafting)
		{
			// Progress fill is the fraction of the run already done; a timer of 2.5 on a 10 second
			// recipe gives 0.75.
			previewSpritePercentage.fillAmount = 1 - (currentRecipeTimer / GetModifiedRecipeTime());
			previewSpriteFilled.fillAmount = previewSpritePercentage.fillAmount;
		}
		else
		{
			previewSpriteFilled.fillAmount = 0;
			previewSpritePercentage.fillAmount = 0;
			previewSprite.gameObject.SetActive(false);
			previewSpriteFilled.gameObject.SetActive(false);

			if(uiInvGridCraftedItem != null)
			{
				uiInvGridCraftedItem.EnableBackground(0, false);
			}
		}
	}

	protected void updateTotalTimeLeft()
	{
		// Total remaining time is the full runs still queued plus the current run's remaining
		// time: 3 runs of 10 seconds with 4 left gives 2 * 10 + 4 = 24. Negative totals show as 0.
		float totalTime = GetModifiedRecipeTime() != 0f ? ((getTotalLeftToCraft() - 1) * GetModifiedRecipeTime()) + currentRecipeTimer : 0f;
		totalTime = totalTime > 0 ? totalTime : 0f;

		// Formats as minutes:seconds with a leading zero for seconds below 10, so 125 seconds
		// shows as 2:05.
		timeValue.text = string.Format("{0}:{1}{2}",
			(int)totalTime / 60, ((int)totalTime % 60) < 10 ? "0" : string.Empty, (int)totalTime % 60);
	}

	protected void updateOutputCount()
	{
		if(currentRecipeToCraft != null)
		{
			recipeCountValue.text = (getTotalLeftToCraft() * currentRecipeToCraft.count).ToString();
		}
	}

	/// <summary>
	/// Refreshes the output slot only when its count changed. For instant recipes the completion
	/// sound plays only once the grid is empty.
	/// </summary>
	protected void updateOutputStack(int oldStackCount)
	{
		if(oldStackCount != uiInvGridCraftedItem.GetItemStack()[0].count)
		{
			uiInvGridCraftedItem.SetContent(new ItemStack[]{uiInvGridCraftedItem.GetItemStack()[0]}, true);
			if(((GetModifiedRecipeTime() == 0 && IsItemStackEmpty()) || (GetModifiedRecipeTime() != 0)))
			{
				gameManager.World.audioManager.PlayLocalOneShot(gameManager.World.GetLocalPlayerId(), "Crafting/craft_complete_item");
			}
		}
	}

	/// <summary>
	/// Moves the timer by elapsed world seconds when positive, otherwise by frame time, matching
	/// the inline arithmetic in Update.
	/// </summary>
	protected void updateTimersDelta()
	{
		if(getSecondsPassed() > 0)
		{
			currentRecipeTimer -= getSecondsPassed();
		}
		else
		{
			currentRecipeTimer -= Time.deltaTime;
		}
	}

	protected void updateTimersTick()
	{
		lastWorldTick = GameTimer.Instance.ticks;
	}

	/// <summary>
	/// Per-frame crafting loop: validate, advance the timer, complete runs that are due, then
	/// refresh the time, count and progress displays.
	/// </summary>
	protected void Update()
	{
		if(checkIsCraftingValid() == false)
		{
			return;
		}

		// The tick base is reset every frame, so the tick delta is usually under 20, the integer
		// division gives 0, and frame time drives the timer. After a gap while the component is
		// disabled, the whole elapsed world seconds are subtracted at once.
		if(((getTicksPassed() / 20ul)) - Time.deltaTime > 0)
		{
			currentRecipeTimer -= ((getTicksPassed() / 20ul)) - Time.deltaTime;
		}
		else
		{
			currentRecipeTimer -= Time.deltaTime;
		}

		lastWorldTick = GameTimer.Instance.ticks;

		if(currentRecipeToCraft != null)
		{
			// An instant recipe, or an expired timer, completes the due runs.
			if(GetModifiedRecipeTime() == 0f || currentRecipeTimer <= 0f)
			{
				if(isCrafting)
				{
					setOutputItem();
				}
			}
		}

		updateTotalTimeLeft();

		updateOutputCount();

		updateOutputPreview();
	}

	/// <summary>
	/// Before crafting starts, moves grid items that do not belong to the recipe back to the bag or
	/// belt, dropping what does not fit. The branch depends on the recipe kind, on idle state and
	/// on breakdown mode.
	/// </summary>
	public void ClearBadItems()
	{
		// For wildcard forge recipes, only items of weight 0 are removed, since
		// breakDownItemToScrap scraps by weight.
		if(currentRecipeToCraft != null && currentRecipeToCraft.wildcardForgeCategory && !IsItemStackEmpty())
		{
			var grid = new CraftingGrid(items, col, row);

			for(int j = 0; j < items.Length; j++)
			{
				if(!items[j].IsEmpty())
				{
					if(ItemClass.GetForId(items[j].itemValue.type).GetWeight() == 0)
					{
						if(items[j].IsEmpty())
						{
							items[j] = ItemStack.Empty.Clone();
						}
						else
						{
							NGuiInvGrid.TransferItemStackToBagAndBeltNoUpdate(uiBag, uiQuickAccess, ref items[j]);
							var isLastItemUserPlaced = uiInvGridCraftedItem.IsItemPlacedByUser();

							if(!items[j].IsEmpty())
							{
								dropItemStackOnGround(items[j].Clone());
								items[j].Clear();
							}
							else
							{
								items[j] = ItemStack.Empty.Clone();
							}
						}
					}
				}
			}

			uiBag.UpdateContent();
			uiQuickAccess.UpdateContent();
		}
		else if(currentRecipeToCraft != null)
		{
			var grid = new CraftingGrid(items, col, row);

			for(int j = 0; j < items.Length; j++)
			{
				bool found = false;

				for(int i = 0; i < currentRecipeToCraft.ingredients.Count; i++)
				{
					ItemStack ingredient = currentRecipeToCraft.ingredients[i];
					if(ingredient.itemValue.type == items[j].itemValue.type)
					{
						found = true;
						break;
					}
				}

				if(found == false)
				{
					if(items[j].IsEmpty())
					{
						items[j] = ItemStack.Empty.Clone();
					}
					else
					{
						NGuiInvGrid.TransferItemStackToBagAndBeltNoUpdate(uiBag, uiQuickAccess, ref items[j]);
						if(!items[j].IsEmpty())
						{
							dropItemStackOnGround(items[j].Clone());
							items[j].Clear();
						}
						else
						{
							items[j] = ItemStack.Empty.Clone();
						}
					}
				}
			}

			uiBag.UpdateContent();
			uiQuickAccess.UpdateContent();
		}
		else if(!isCrafting && breakDownType == BreakdownType.None)
		{
			for(int j = 0; j < items.Length; j++)
			{
				if(items[j].IsEmpty())
				{
					items[j] = ItemStack.Empty.Clone();
				}
				else
				{
					NGuiInvGrid.TransferItemStackToBagAndBeltNoUpdate(uiBag, uiQuickAccess, ref items[j]);
					if(!items[j].IsEmpty())
					{
						dropItemStackOnGround(items[j].Clone());
						items[j].Clear();
					}
					else
					{
						items[j] = ItemStack.Empty.Clone();
					}
				}
			}

			uiBag.UpdateContent();
			uiQuickAccess.UpdateContent();
		}
        else if (breakDownType != BreakdownType.None)
        {
            putOutputInBagOrQuickAccess();
            for (int i = 0; i < items.Length; i++)
            {
                items[i].Clear();
            }
            uiBag.UpdateContent();
            uiQuickAccess.UpdateContent();
            resetCurrentRecipe();
            resetTimers();
            resetOutputCount();
            currentRecipeToCraft = null;
            setRecipeName();
        }
		SetContent(items);
		UpdateContent();
	}

    /// <summary>
    /// Re-detects the recipe from a copy of the grid unless crafting or a list selection is
    /// pending. It then computes how many runs are possible and how long they take, and refreshes
    /// the preview, labels and the new-recipe and experience flags.
    /// </summary>
    public void UpdateCraftedItem(UpdateCraftedItemReason _reason = UpdateCraftedItemReason.None)
    {
        if (uiInvGridCraftedItem == null)
            return;

        ItemStack oldItem = uiInvGridCraftedItem.GetItemStack()[0];
        
        int count = 0;
        // Detection works on cloned stacks, so it does not change the live grid.
        if (!isRecipeFromList && !isCrafting)
        {
            currentRecipeToCraft = CraftingManager.GetCraftableRecipe(new CraftingGrid(ItemStack.Clone(items), col, row), out count);
        }
        else
        {
            isRecipeFromList = false;
        }

        totalLeftToCraft = 0;
        float total = 0;
        float leftToCraft = 0;

        // Repair takes priority, then a normal recipe, then scrapping. Each of the repair and
        // scrap paths counts as a single run.
        if (breakDownType == BreakdownType.None)
        {
            if (repairItemUsingTool())
            {
                totalLeftToCraft = 1;
                total = totalLeftToCraft * GetModifiedRecipeTime();
                currentRecipeTimer = GetModifiedRecipeTime();
            }
            else if (currentRecipeToCraft != null)
            {
                // Wildcard forge recipes count 0 normal runs, so they fall through to
                // breakDownItemToScrap.
                totalLeftToCraft = currentRecipeToCraft.wildcardForgeCategory ? 0 : currentRecipeToCraft.RemoveRecipeFromItemStack(ItemStack.Clone(items), -1);
                if (totalLeftToCraft <= 0 && breakDownItemToScrap(ref leftToCraft, ref total))
                {
                    totalLeftToCraft = 1;
                    currentRecipeTimer = GetModifiedRecipeTime();
                    total = currentRecipeTimer;
                }
                else if (totalLeftToCraft > 0)
                {
                    total = totalLeftToCraft * GetModifiedRecipeTime();
                    if (!isCrafting)
                        currentRecipeTimer = GetModifiedRecipeTime();
                }
            }
            else if (breakDownItemToScrap(ref leftToCraft, ref total))
            {
                totalLeftToCraft = 1;
                currentRecipeTimer = GetModifiedRecipeTime();
                total = currentRecipeTimer;
            }
        }

        if (currentRecipeToCraft == null)
        {
            previewSprite.gameObject.SetActive(false);
            previewSpriteFilled.gameObject.SetActive(false);
            setRecipeName();
            previewSpritePercentage.fillAmount = 0;
            currentRecipeTimer = -1;
            isCrafting = false;
        }
        else
        {
            if (!isCrafting)
                previewSpritePercentage.fillAmount = 0;
            previewSprite.gameObject.SetActive(true);
            previewSpriteFilled.gameObject.SetActive(true);
            previewSprite.spriteName = currentRecipeToCraft.GetIcon();
            previewSpriteFilled.spriteName = previewSprite.spriteName;
            var color = ItemClass.GetForId(currentRecipeToCraft.itemValueType).GetIconTint();
            previewSprite.color = new Color(color.r, color.g, color.b, previewSprite.color.a);
            previewSpriteFilled.color = new Color(color.r, color.g, color.b, previewSpriteFilled.color.a);
        }

        // When nothing can be made, the progress, timer and total are zeroed so the labels show 0
        // and 0:00.
        if (totalLeftToCraft <= 0)
        {
            previewSpritePercentage.fillAmount = 0;
            currentRecipeTimer = 0;
            totalLeftToCraft = 0;
            total = 0;
        }

        total = total < 0 ? 0 : total;

        // While a run is in progress, Update owns the count and time labels, so they are only
        // written here when idle.
        if (!isCrafting)
        {
            recipeCountValue.text = (currentRecipeToCraft == null ? 0 : totalLeftToCraft * currentRecipeToCraft.count).ToString();
            timeValue.text = string.Format("{0}:{1}{2}",
                (int)total / 60, ((int)total % 60) < 10 ? "0" : string.Empty, (int)total % 60);
        }

        if (currentRecipeToCraft != null)
        {
            outputRecipeValue.text = Localization.Get(currentRecipeToCraft.GetName());

            // A recipe is treated as new while its name is missing from the crafted list, which
            // makes updateExp unlock it on first completion.
            if (craftableItems != null && !CraftingManager.AlreadyCraftedList.Contains(currentRecipeToCraft.GetName()))
            {
                newItemCrafted = true;
            }
            else
            {
                newItemCrafted = false;
            }

            if (currentRecipeToCraft.craftExpGain > 0)
                gainsExp = true;
            else
                gainsExp = false;
        }

        lastRecipeToCraft = currentRecipeToCraft;
        // Redraws the grid background only when the previewed recipe differs.
        if (lastRecipePreview != currentRecipeToCraft)
        {
            updateGridBackgroundForRecipePreview(currentRecipeToCraft);
        }
    }

	protected bool isOutputEmpty()
	{
		return uiInvGridCraftedItem.GetItemStack()[0].itemValue.IsEmpty();
	}

	/// <summary>
	/// Switching to a different recipe stops crafting, reloads the timer with the new recipe's full
	/// time, clears the progress fill and clears the output slot into the bag or belt. Passing null
	/// also marks the timer as unset.
	/// </summary>
	public void SetSelectedRecipe(Recipe _recipe, bool _isFromList = false)
	{
        isRecipeFromList = _isFromList;
        
		if(_recipe == null)
		{
			currentRecipeToCraft = null;
			currentRecipeTimer = -1;
		}

		if(currentRecipeToCraft != _recipe)
		{
			currentRecipeToCraft = _recipe;
			lastRecipeToCraft = currentRecipeToCraft;
			currentRecipeTimer = GetModifiedRecipeTime();

			previewSpritePercentage.fillAmount = 0;
			previewSpriteFilled.fillAmount = 0;

			putOutputInBagOrQuickAccess();

			isCrafting = false;
		}
	}

	/// <summary>
	/// Shows a recipe's icon, tinted with its product's icon colour, and its localized name in the
	/// preview without changing the current recipe. A null recipe does nothing.
	/// </summary>
	public void OutlineRecipe(Recipe _recipe)
	{
		if(_recipe == null)
		{
			return;
		}

		updateGridBackgroundForRecipePreview(_recipe);

		previewSprite.gameObject.SetActive(true);
		previewSpriteFilled.gameObject.SetActive(true);
		previewSprite.spriteName = _recipe.GetIcon();
		previewSpriteFilled.spriteName = previewSprite.spriteName;
		var color = ItemClass.GetForId(_recipe.itemValueType).GetIconTint();
		previewSprite.color = new Color(color.r, color.g, color.b, previewSprite.color.a);
		previewSpriteFilled.color = new Color(color.r, color.g, color.b, previewSpriteFilled.color.a);

		outputRecipeValue.text = Localization.Get(_recipe.GetName());
	}

	public void HightlightCraftedGrid()
	{
		uiInvGridCraftedItem.EnableBackground(0, true);
	}

	public void HightlightCraftingGrid()
	{
		updateGridBackgroundForRecipe(true);
	}

	/// <summary>
	/// Succeeds if either the bag or the belt inventory accepts the stack. The optional
	/// inventory-full tooltip names blocks by their localized block name and other items by their
	/// localized item name.
	/// </summary>
	public bool canPlaceItemStackInBagOrQuickAccess(ItemStack _itemStack, bool _showMessage = false)
	{
		var player = gameManager.World.GetLocalPlayer();
		if(player.bag.CanTakeItem(_itemStack) || player.inventory.CanTakeItem(_itemStack))
		{
			return true;
		}
		else
		{
			if(_showMessage)
			{
				string itemName = string.Empty;
				var itemClass = ItemClass.GetForId(_itemStack.itemValue.type);
				if (itemClass.IsBlock())
				{
                    int blockType = Block.GetBlockValue(itemClass.GetItemName()).type;
					itemName = Block.list[blockType].GetLocalizedBlockName();
				}
				else
				{
					itemName = itemClass.GetLocalizedItemName();
				}
                gameManager.ShowTooltip(string.Format(Localization.Get("ttInventoryFull"), itemName));
			}
			return false;
		}
	}

	/// <summary>
	/// Moves every output stack to the bag or belt, dropping any leftover on the ground, then
	/// refreshes all three grids and reports slot 0 as removed to the output grid.
	/// </summary>
	public void putOutputInBagOrQuickAccess()
	{
		ItemStack[] outputItems = uiInvGridCraftedItem.GetItemStack();

		for(int i = 0; i < outputItems.Length; i++)
		{
			ItemStack itemStack = outputItems[i];
			if(!itemStack.IsEmpty())
			{
				NGuiInvGrid.TransferItemStackToBagAndBeltNoUpdate(uiBag, uiQuickAccess, ref itemStack);
			}

			if(!itemStack.IsEmpty())
			{
				dropItemStackOnGround(itemStack);
			}

			if(!itemStack.IsEmpty())
			{
				dropItemStackOnGround(itemStack);
			}
		}
		uiInvGridCraftedItem.SetContent(outputItems, true);
		uiInvGridCraftedItem.UpdateContent();
		uiBag.UpdateContent();
		uiQuickAccess.UpdateContent();
        uiInvGridCraftedItem.OnItemRemoved(0);
	}

	/// <summary>
	/// Returns every grid stack to the bag, then to the inventory, then drops it at the player's
	/// position, and finally empties the grid.
	/// </summary>
	public void putItemsBackInBagAndQuickAccess()
	{
		if(!IsItemStackEmpty())
		{
			var player = GameManager.Instance.World.GetLocalPlayer();
			foreach(var itemStack in GetItemStack())
			{
				var item = itemStack.Clone();
				if(!item.IsEmpty())
				{
					if(!player.bag.AddItem(item))
					{
						if(!player.inventory.AddItem(item))
						{
							GameManager.Instance.ItemDropServer(item, player.GetPosition(), new Vector3(0.5f, 0f, 0.5f), -1, 60);
						}
					}
				}
			}

			ClearItemStack();
			UpdateContent();
		}
	}

	/// <summary>
	/// Delivers one stack to the bag or belt and drops the remainder on the ground.
	/// </summary>
	protected void putItemStackInBagOrQuickAccess(ItemStack item)
	{
		if(!item.IsEmpty())
		{
			NGuiInvGrid.TransferItemStackToBagAndBeltNoUpdate(uiBag, uiQuickAccess, ref item);
		}

		if(!item.IsEmpty())
		{
			dropItemStackOnGround(item);
		}

		uiBag.UpdateContent();
		uiQuickAccess.UpdateContent();
	}

	protected void updateGridBackgroundForRecipe(bool _bForgeHightlightAll)
	{}

	protected void updateGridBackgroundForRecipePreview(Recipe _recipeToPreview)
	{}

	/// <summary>
	/// Checks whether the bag or the belt holds any stack of the given item type.
	/// </summary>
	public bool PlayerHasIngredient(int _itemType)
	{
		foreach(ItemStack itemStack in uiBag.GetItemStack())
		{
			if(itemStack.itemValue.type == _itemType)
			{
				return true;
			}
		}

		foreach(ItemStack itemStack in uiQuickAccess.GetItemStack())
		{
			if(itemStack.itemValue.type == _itemType)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsOutputItemPlacedByUser()
	{
        if (uiInvGridCraftedItem != null)
        {
            return uiInvGridCraftedItem.IsItemPlacedByUser();
        }
        return false;
	}

	/// <summary>
	/// Reacts to the output slot being emptied. If the item there had been placed by the user for
	/// breakdown, its parts or ingredients are wiped from the grid and all recipe state is reset.
	/// Breakdown mode ends in every case.
	/// </summary>
	public void OnOutputItemRemoved(NGuiInvGrid _invGrid, int _idx, ItemStack _itemStack)
	{
		if(_invGrid == uiInvGridCraftedItem) //output
		{
			gameManager.World.audioManager.PlayLocalOneShot(gameManager.World.GetLocalPlayerId(), "Crafting/craft_take_item");
			if(uiInvGridCraftedItem.IsItemPlacedByUser())
			{
				for(int i = 0; i < items.Length; i++)
				{
					items[i] = ItemStack.Empty.Clone();
				}

				SetContent(items, true);
				currentRecipeToCraft = null;
				resetCurrentRecipe();
				resetTimers();
				resetOutputCount();
				setRecipeName();
			}

            breakDownType = BreakdownType.None;

			if(uiInvGridCraftedItem.IsItemPlacedByUser())
			{
				ClearItemStack();
			}

			if(currentRecipeToCraft == null)
			{
				return;
			}
		}
	}

    /// <summary>
    /// An item placed in the output slot is split into its parts when it has a part recipe.
    /// Otherwise its scrap recipe's ingredients, multiplied by the stack count, are added to the
    /// grid. The mode is set to Part or Recipe accordingly.
    /// </summary>
    public void OnOutputItemAdded(NGuiInvGrid _invGrid, int _idx, ItemStack _itemStack)
    {
        if (_invGrid == uiInvGridCraftedItem) // output
        {
            Recipe recipe = CraftingManager.GetFirstWeaponPartRecipe(_itemStack.itemValue);
        
            if (breakDownPartBasedItem(recipe))
            {
                gameManager.World.audioManager.PlayLocalOneShot(gameManager.World.GetLocalPlayerId(), "Crafting/craft_breakdown_item");
                OutlineRecipe(recipe);
                breakDownType = BreakdownType.Part;
            }
            else
            {
                recipe = CraftingManager.GetFirstScrapableRecipe(_itemStack.itemValue);
                if (recipe != null)
                {
                    OutlineRecipe(recipe);
                    var grid = new CraftingGrid(items, col, row);
                    // Adds the recipe's ingredients for _itemStack.count runs into the items
                    // array, which SetContent then shows.
                    grid.Add(recipe, _itemStack.count);

                    SetContent(items);

                    gameManager.World.audioManager.PlayLocalOneShot(gameManager.World.GetLocalPlayerId(), "Crafting/craft_breakdown_item");
                }
                breakDownType = BreakdownType.Recipe;
            }
        }
    }

	/// <summary>
	/// Replaces a wildcard forge recipe with a stub whose output count comes from the weights of
	/// the grid items. It returns false, and clears the recipe, when any non-empty item has neither
	/// an item weight nor a block weight.
	/// </summary>
	protected bool breakDownItemToScrap(ref float leftToCraft, ref float totalTimeLeft)
	{
		if(currentRecipeToCraft == null || !currentRecipeToCraft.wildcardForgeCategory)
		{
			return false;
		}

		var grid = new CraftingGrid(items, col, row);
		var craftedItem = new ItemValue(currentRecipeToCraft.itemValueType, false);
		// Each output unit takes 20% of the recipe time; this is read before the recipe is
		// replaced by the stub.
		var secondsPerMaterial = GetModifiedRecipeTime() * 0.20f;
		bool cantScrap = false;

		currentRecipeToCraft = createRecipeStub(0, false, string.Empty, 0, false);
		currentRecipeToCraft.itemValueType = craftedItem.type;

		for(int i = 0; i < items.Length; i++)
		{
			var vector = new Vector2i((i % col) - 2, (i / row) - 2);
			if(!items[i].IsEmpty())
			{
				if(ItemClass.GetForId(items[i].itemValue.type).GetWeight() != 0)
				{
					// Output units are the input weight over the product weight; 3 items of weight
					// 4 scrapped into a product of weight 2 give 6 units.
					leftToCraft += items[i].count * ((float)ItemClass.GetForId(items[i].itemValue.type).GetWeight() / (float)ItemClass.GetForId(craftedItem.type).GetWeight());
					currentRecipeToCraft.AddIngredient(items[i].itemValue.Clone(), items[i].count);
				}
				else if(Block.list[items[i].itemValue.ToBlockValue().type].GetWeight() > 0)
				{
					leftToCraft += items[i].count * ((float)Block.list[items[i].itemValue.ToBlockValue().type].GetWeight() / (float)ItemClass.GetForId(craftedItem.type).GetWeight());
					currentRecipeToCraft.AddIngredient(items[i].itemValue.Clone(), items[i].count);
				}
				else
				{
					cantScrap = true;
				}
			}
		}

		if(!cantScrap)
		{
			// Continuing the example, 6 units at a 10 second recipe time (2 seconds each) give a
			// crafting time of 12, truncated to whole numbers.
			totalTimeLeft += (int)leftToCraft * secondsPerMaterial;
			currentRecipeToCraft.count = (int)leftToCraft;
			currentRecipeToCraft.craftingTime = (int)totalTimeLeft;
			return true;
		}
		else
		{
			currentRecipeToCraft = null;
		}

		return false;
	}

	/// <summary>
	/// Unloads the weapon in the output slot and spreads its parts, then its attachments, into grid
	/// slots from index 0, skipping empty entries. It relies on the item's first action being a
	/// ranged attack whose magazine list is indexed by the selected ammo type.
	/// </summary>
	protected bool breakDownPartBasedItem(Recipe baseItemRecipe)
	{
		if(baseItemRecipe == null || !ItemClass.list[baseItemRecipe.itemValueType].HasParts)
		{
			return false;
		}

		var itemValue = uiInvGridCraftedItem.GetItemStack()[0].itemValue.Clone();
		uiInvGridCraftedItem.ClearItemStack();

		// Meta holds the loaded round count; it is zeroed on the item and returned as ammo. For
		// example, a Meta of 12 returns a stack of 12 rounds for a weapon without single-magazine
		// usage.
		int meta = itemValue.Meta;
		itemValue.Meta = 0;
        var ammo = ItemClass.GetItem((ItemClass.list[itemValue.type].Actions[0] as ItemActionAttack).MagazineItemNames[(int)itemValue.SelectedAmmoTypeIndex]).Clone();
		var itemStack = new ItemStack(ammo, meta);
		var actionRanged = (ItemClass.list[itemValue.type].Actions[0] as ItemActionRanged);
		// Single-magazine weapons return one ammo item, and only when fully loaded.
		if (actionRanged.IsSingleMagazineUsage() && meta == actionRanged.BulletsPerMagazine)
		{
			putItemStackInBagOrQuickAccess(new ItemStack(ammo, 1));
		}
		else if (!actionRanged.IsSingleMagazineUsage()) {
			putItemStackInBagOrQuickAccess(itemStack);
		}

		uiInvGridCraftedItem.SetContent(new ItemStack[] { new ItemStack(itemValue, 1) });
		uiInvGridCraftedItem.UpdateContent();

		int itemIndex = 0;

		for(int partIndex = 0; partIndex < itemValue.Parts.Length; partIndex++)
		{
			if(itemValue.Parts[partIndex] == null)
			{
				continue;
			}

			items[itemIndex] = new ItemStack(itemValue.Parts[partIndex].Clone(), 1);
			itemIndex++;
		}

		for(int attachmentIndex = 0; attachmentIndex < itemValue.Attachments.Length; attachmentIndex++)
		{
			if(itemValue.Attachments[attachmentIndex] == null)
			{
				continue;
			}

			items[itemIndex] = new ItemStack(itemValue.Attachments[attachmentIndex].Clone(), 1);
			itemIndex++;
		}

		SetContent(items);

		return true;
	}

	/// <summary>
	/// Looks for a worn item that lists repair tools and a grid item whose name matches one of
	/// those tools. It then builds a stub recipe that consumes just enough repair material and
	/// lowers the copy's wear by the amount recovered.
	/// </summary>
	protected bool repairItemUsingTool()
	{
		repairedItem = ItemValue.None.Clone();

		bool toolFound = false;
		bool repairFound = false;
		int recoverUsedThisTime = 0;

		// Check for tool in forge
		for(int i = 0; i < items.Length; i++)
		{
			var itemStack = items[i];
			if(!itemStack.IsEmpty() && ItemClass.GetForId(itemStack.itemValue.type).RepairTools != null)
			{
				if(ItemClass.GetForId(itemStack.itemValue.type).RepairTools.Length > 0)
				{
					if(itemStack.itemValue.UseTimes != 0)
					{
						repairedItem = itemStack.itemValue.Clone();
						toolFound = true;
						break;
					}
				}
			}
		}

		if(!toolFound)
		{
			return false;
		}

		// Matches tool names from the repaired item's RepairTools against the class names of the
		// grid items.
		for(int i = 0; i < ItemClass.GetForId(repairedItem.type).RepairTools.Length; i++)
		{
			for(int j = 0; j < items.Length; j++)
			{
				var itemStack = items[j].Clone();
				if(!itemStack.IsEmpty())
				{
					if(ItemClass.GetForId(repairedItem.type).RepairTools[i].Value.Equals(ItemClass.GetForId(itemStack.itemValue.type).Name))
					{
						repairFound = true;
						break;
					}
				}
			}
		}

		if(!repairFound)
		{
			repairedItem = ItemValue.None.Clone();
			return false;
		}

		// Repair tool found in forge

		currentRecipeToCraft = createRepairRecipeStub();
		var usesToRepairRemaining = repairedItem.UseTimes;

		// Part-based items are repaired up to the most worn part's UseTimes.
		if(ItemClass.list[repairedItem.type].HasParts)
		{
			int maxUsed = 0;

			for(int repairedPartIndex = 0; repairedPartIndex < repairedItem.Parts.Length; repairedPartIndex++)
			{
				if(repairedItem.Parts[repairedPartIndex] == null)
				{
					continue;
				}

                if (maxUsed < repairedItem.Parts[repairedPartIndex].UseTimes)
				{
					maxUsed = repairedItem.Parts[repairedPartIndex].UseTimes;
				}
			}

			usesToRepairRemaining = maxUsed;
		}

		for(int i = 0; i < items.Length; i++)
		{
			if(!items[i].IsEmpty())
			{
				var itemStack = items[i];
				var vector = new Vector2i((i % col) - 2, (i / row) - 2);

				if(itemStack.itemValue.type == repairedItem.type)
				{
					currentRecipeToCraft.AddIngredient(items[i].itemValue.Clone(), items[i].count);
				}
				else if(ItemClass.GetForId(itemStack.itemValue.type).RepairAmount != null)
				{
					if(ItemClass.GetForId(itemStack.itemValue.type).RepairAmount.Value > 0)
					{
						for(int j = 0; j < ItemClass.GetForId(repairedItem.type).RepairTools.Length; j++)
						{
							if(ItemClass.GetItem(ItemClass.GetForId(repairedItem.type).RepairTools[j].Value).type == itemStack.itemValue.type)
							{
								int intRepairMaterialsUsed = 0;
								// Units are consumed only while the recovered amount is still
								// below the wear. With wear 250 and RepairAmount 100, 3 units are
								// used (recovering 300) even from a larger stack, and each unit
								// adds its RepairTime.
								for(int intRepairMaterialIndex = 0; intRepairMaterialIndex < itemStack.count; intRepairMaterialIndex++)
								{
									if(usesToRepairRemaining > recoverUsedThisTime)
									{
										recoverUsedThisTime += ItemClass.GetForId(itemStack.itemValue.type).RepairAmount.Value;
										currentRecipeToCraft.craftingTime += ItemClass.GetForId(itemStack.itemValue.type).RepairTime.Value;
										intRepairMaterialsUsed++;
									}
								}
								currentRecipeToCraft.AddIngredient(items[i].itemValue.Clone(), intRepairMaterialsUsed);
							}
						}
					}
				}
			}
		}

		if(!repairedItem.Equals(ItemValue.None))
		{
			currentRecipeToCraft.itemValueType = repairedItem.type;
			currentRecipeToCraft.craftExpGain = 1;

			if(ItemClass.list[repairedItem.type].HasParts)
			{
				// Go through all item parts and restore the usage time
				for(int i = 0; i < repairedItem.Parts.Length; i++)
				{
					if(repairedItem.Parts[i] == null)
					{
						continue;
					}

					// Every worn part has the same recovered amount subtracted, clamped to 0
					// through MaxUseTimes.
					if(repairedItem.Parts[i].UseTimes > 0)
					{
                        repairedItem.Parts[i].UseTimes = Mathf.Clamp(repairedItem.Parts[i].UseTimes - recoverUsedThisTime, 0, repairedItem.Parts[i].MaxUseTimes);                                                                 
					}
				}
			}
			else
			{
				repairedItem.UseTimes = Mathf.Clamp(repairedItem.UseTimes - recoverUsedThisTime, 0, repairedItem.MaxUseTimes);
			}
			return true;
		}
		else
		{
			repairedItem = ItemValue.None.Clone();
			currentRecipeToCraft = null;
		}

		return false;
	}

	/// <summary>
	/// Dropping into the grid is blocked only while a recipe breakdown is shown.
	/// </summary>
	public override bool IsDropEnabled()
	{
		if(!base.IsDropEnabled())
		{
			return false;
		}

		if(uiInvGridCraftedItem == null)
		{
			return true;
		}

        if (breakDownType == BreakdownType.Recipe)
        {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Drops a copy at the player's position with a short despawn delay, plays the drop sound, then
	/// empties the passed stack.
	/// </summary>
	protected void dropItemStackOnGround(ItemStack _itemStack)
	{
		gameManager.ItemDropServer(_itemStack.Clone(), gameManager.World.GetLocalPlayer().GetPosition(), new Vector3(0.5f, 0.0f, 0.5f), gameManager.World.GetLocalPlayer().belongsPlayerId, 60f);
		gameManager.World.audioManager.PlayLocalOneShot(gameManager.World.GetLocalPlayer().belongsPlayerId, "itemdropped");
		_itemStack.Clear();
	}

	/// <summary>
	/// Debounces Craft clicks to one every 0.1 seconds of real time.
	/// </summary>
	public void NGuiButtonOnClick(Transform _t)
	{
		if(_t.Equals(btnCraft))
		{
			if(Time.realtimeSinceStartup > lastClicked)
			{
				StartCrafting();
				lastClicked = Time.realtimeSinceStartup + 0.1f;
			}
		}
	}

	public bool IsCrafting()
	{
		return isCrafting;
	}

	/// <summary>
	/// Refuses to start without a recipe or while already crafting. It first checks that the output
	/// fits, then strips non-ingredients from the grid and starts the tick-based timer.
	/// </summary>
	public void StartCrafting()
	{
		if(currentRecipeToCraft == null || isCrafting)
		{
			return;
		}

		// For instant recipes, simulates placing all remaining output into bag slots and then belt
		// slots. For example, 30 items with a stack size of 10 fill a matching stack of 6 with 4,
		// leaving 26, and each empty slot takes 10.
		if(GetModifiedRecipeTime() == 0f)
		{
			var player = gameManager.World.GetLocalPlayer();
			int itemsToPlace = totalLeftToCraft * currentRecipeToCraft.count;
			int stacksize = ItemClass.GetForId(currentRecipeToCraft.itemValueType).Stacknumber.Value;
			foreach(ItemStack itemStack in player.bag.GetSlots())
			{
				if(itemStack != null && !itemStack.IsEmpty() && itemStack.CanStackWith(new ItemStack(new ItemValue(currentRecipeToCraft.itemValueType, false), 1)))
				{
					int toadd = stacksize - itemStack.count;
					itemsToPlace -= (itemsToPlace >= toadd) ? toadd : itemsToPlace;
				}
				else if(itemStack == null || itemStack.IsEmpty())
				{
					itemsToPlace -= (itemsToPlace <= stacksize) ? itemsToPlace : stacksize;
				}
				if(itemsToPlace == 0)
				{
					break;
				}
			}
			if(itemsToPlace > 0)
			{
				// Only the first 7 inventory slots are treated as belt slots for this check.
				for(int i = 0; i < 7; i++)
				{
					var itemStack = player.inventory.GetItem(i);
					if(itemStack != null && !itemStack.IsEmpty() && itemStack.CanStackWith(new ItemStack(new ItemValue(currentRecipeToCraft.itemValueType, false), 1)))
					{
						int toadd = stacksize - itemStack.count;
						itemsToPlace -= (itemsToPlace >= toadd) ? toadd : itemsToPlace;
					}
					else if(itemStack == null || itemStack.IsEmpty())
					{
						itemsToPlace -= (itemsToPlace <= stacksize) ? itemsToPlace : stacksize;
					}
					if(itemsToPlace == 0)
					{
						break;
					}
				}
			}
			if(itemsToPlace > 0)
			{
				gameManager.ShowTooltip(string.Format(Localization.Get("ttInventoryFull"), ItemClass.GetForId(currentRecipeToCraft.itemValueType).Name));
				isCrafting = false;
				return;
			}
		}
		else
		{
			// Timed recipes only need room for one run's output, since setOutputItem checks again
			// before each later run.
			var itemStackToCreate = new ItemStack(new ItemValue(currentRecipeToCraft.itemValueType, false), currentRecipeToCraft.count);
			if(!canPlaceItemStackInBagOrQuickAccess(itemStackToCreate, true))
			{
				isCrafting = false;
				return;
			}
		}

		OutlineRecipe(currentRecipeToCraft);

		ClearBadItems();

		if(!isCrafting)
		{
			gameManager.World.audioManager.PlayLocalOneShot(gameManager.World.GetLocalPlayer().entityId, "Crafting/craft_click_craft");
		}
		isCrafting = true;
		lastWorldTick = GameTimer.Instance.ticks;
	}

	/// <summary>
	/// Empties the grid, deselects the recipe and returns any output to the bag or belt.
	/// </summary>
	public void ClearCraftingGridRecipe()
	{
		ClearItemStack();
		SetSelectedRecipe(null);
		updateGridBackgroundForRecipe(false);

		if(!uiInvGridCraftedItem.IsItemStackEmpty())
		{
			putOutputInBagOrQuickAccess();
		}
	}

	protected Recipe createRepairRecipeStub()
	{
		return createRecipeStub(1, false, string.Empty, 0, false);
	}

	/// <summary>
	/// Builds a bare recipe used for repair and scrap runs; the caller fills in the ingredients,
	/// product type and crafting time.
	/// </summary>
	protected Recipe createRecipeStub(int _count, bool _forgeCategory, string _craftingArea, int _craftingToolType, bool _scrappable)
	{
		var recipe = new Recipe();
		recipe.scrapable = _scrappable;
		recipe.count = _count;
		recipe.wildcardForgeCategory = _forgeCategory;
		recipe.craftingArea = _craftingArea;
		recipe.craftingToolType = _craftingToolType;

		return recipe;
	}

	public void OnInvGridItemRemoved(NGuiInvGrid _invGrid, int _idx, ItemStack _itemStack)
	{
		OnOutputItemRemoved(_invGrid, _idx, _itemStack);
	}

	public void OnInvGridItemAdded(NGuiInvGrid _invGrid, int _idx, ItemStack _itemStack)
	{
		OnOutputItemAdded(_invGrid, _idx, _itemStack);
	}

	/// <summary>
	/// Stack splitting is allowed only outside breakdown modes.
	/// </summary>
	public override bool CanSplitStack()
	{
		return breakDownType == BreakdownType.None;
	}

	/// <summary>
	/// Snapshot of the crafting state. The world tick at save time is stored so that elapsed ticks
	/// can be carried over on restore.
	/// </summary>
	public CraftingData GetCraftingData()
	{
		var cd = new CraftingData();

		cd.items = items;
		cd.outputItems = uiInvGridCraftedItem.GetItemStack();
		cd.currentRecipeToCraft = currentRecipeToCraft;
		cd.currentRecipeTimer = currentRecipeTimer;
		cd.totalLeftToCraft = totalLeftToCraft;
        cd.lastWorldTick = lastWorldTick;
        cd.savedWorldTick = GameTimer.Instance.ticks;
        cd.isCrafting = isCrafting;
		cd.lastRecipeToCraft = lastRecipeToCraft;
		cd.repairedItem = repairedItem;
		cd.breakDownType = breakDownType;
		cd.isItemPlacedByUser = uiInvGridCraftedItem.IsItemPlacedByUser();

		return cd;
	}

	public void SetCraftingData(CraftingData _cd)
	{
		items = _cd.items;
		uiInvGridCraftedItem.SetContentNoUiUpdate(_cd.outputItems);
		currentRecipeToCraft = _cd.currentRecipeToCraft;
		currentRecipeTimer = _cd.currentRecipeTimer;
		totalLeftToCraft = _cd.totalLeftToCraft;
        // Rebases the tick base so the ticks elapsed before saving are kept: saved 1000, last 940
        // and now 5000 give 4940, so the next Update subtracts 3 seconds.
        lastWorldTick = GameTimer.Instance.ticks - (_cd.savedWorldTick - _cd.lastWorldTick);
        isCrafting = _cd.isCrafting;
		lastRecipeToCraft = _cd.lastRecipeToCraft;
		repairedItem = _cd.repairedItem;
		breakDownType = _cd.breakDownType;
		uiInvGridCraftedItem.SetIsItemPlacedByUser(_cd.isItemPlacedByUser);
	}

    /// <summary>
    /// Clears recipe references from the previous world and blanks the recipe name label.
    /// </summary>
    private void World_OnWorldChanged(World obj)
    {
        currentRecipeToCraft = null;
        lastRecipePreview = null;
        lastRecipeToCraft = null;
        setRecipeName();
    }        
}
