/*
 * Lists the campfire recipes the player can cook with the current utensil and keeps the campfire
 * input grid in step with selections. It listens to the campfire, bag, quick-access and utensil
 * grids, and any item change rebuilds the list. A rebuild totals item counts across the campfire
 * grid, bag, quick access and any dragged item, then keeps the campfire recipes for the utensil's
 * tool type that those totals can make. Selecting an entry moves one batch of the recipe's
 * ingredients from the bag and quick access into the campfire grid. AddRecipe marks a recipe as
 * crafted, grants its experience once and recolors its entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NGuiListCookableItems : NGuiList, IInvGridChangedListener
{
    public Transform InvGridCraftingGrid;
    public Transform InvGridBag;
    public Transform InvGridQuickAccess;
    public Transform InvGridUtensil;
    public AudioClip ClickItemSound;

    protected NGuiListCraftableItems invListCrafted;
    protected NGuiInvGridCampfire invGridCampfire;
    protected NGuiInvGridCampfire invGridUtensil;
    protected NGuiInvGrid invGridBag;
    protected NGuiInvGrid invGridQuickAccess;

    protected GameManager gameManager;

    protected Color colorCrafted = Color.green;
    protected Color colorUncrafted = Color.white;
    protected Color colorCookable = new Color(225f / 255f, 1f, 124f / 255f);

    /// <summary>
    /// Sorted names for the list and a name-to-recipe map, both rebuilt on each update. The map
    /// also keeps a name that appears twice among the recipes from being listed twice.
    /// </summary>
    protected List<string> craftableRecipes = new List<string>();
    protected Dictionary<string, Recipe> craftableRecipesCache = new Dictionary<string, Recipe>();

    public HashSet<string> AlreadyCraftedList = new HashSet<string>();

    protected override void Awake()
    {
        base.Awake();

        gameManager = (GameManager)GameObject.FindObjectOfType(typeof(GameManager));

        if ((NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.Crafting) != null)
        && (NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.Crafting).Find("ListCrafted") != null))
        {
            invListCrafted = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.Crafting).Find("ListCrafted").GetComponent<NGuiListCraftableItems>();
        }

        if (InvGridCraftingGrid != null)
        {
            invGridCampfire = InvGridCraftingGrid.GetComponent<NGuiInvGridCampfire>();
            // Each assigned transform must carry the expected component, since the result is used
            // without a check; registering makes this list hear that grid's item changes.
            invGridCampfire.AddChangeListener(this);
        }
        if (InvGridBag != null)
        {
            invGridBag = InvGridBag.GetComponent<NGuiInvGrid>();
            invGridBag.AddChangeListener(this);
        }
        if (InvGridQuickAccess != null)
        {
            invGridQuickAccess = InvGridQuickAccess.GetComponent<NGuiInvGrid>();
            invGridQuickAccess.AddChangeListener(this);
        }
        if (InvGridUtensil != null)
        {
            invGridUtensil = InvGridUtensil.GetComponent<NGuiInvGridCampfire>();
            invGridUtensil.AddChangeListener(this);
        }

        IsLocalized = true;
    }

    protected void OnEnable()
    {
        // Rebuilds each time the list is shown, so it matches changes made while it was hidden.
        updateCookableItems();
    }

    public void UpdateCookableItems()
    {
        updateCookableItems();
    }

    protected void updateCookableItems()
    {
        // Without a utensil grid nothing is rebuilt. The utensil's first slot picks the tool, and
        // an empty grid falls back to a clone of ItemValue.None.
        if (invGridUtensil != null)
        {
            ItemStack[] itemStack = invGridUtensil.GetItemStack();
            if (itemStack.Length > 0)
            {
                updateCookableItems(itemStack[0].itemValue);
            }
            else
            {
                updateCookableItems(ItemValue.None.Clone());
            }
        }
    }

    protected void updateCookableItems(ItemValue craftingTool)
    {
        // Counts are keyed by ItemValue, and stacks that compare equal are summed; for example, 3
        // and 2 of the same item become 5. The campfire, bag and quick-access grids must all be
        // set.
        Dictionary<ItemValue, int> inventory = new Dictionary<ItemValue, int>();

        foreach (ItemStack itemStack in invGridCampfire.GetItemStack())
        {
            if (inventory.ContainsKey(itemStack.itemValue))
            {
                inventory[itemStack.itemValue] += itemStack.count;
            }
            else
            {
                inventory[itemStack.itemValue] = itemStack.count;
            }
        }

        foreach (ItemStack itemStack in invGridBag.GetItemStack())
        {
            if (inventory.ContainsKey(itemStack.itemValue))
            {
                inventory[itemStack.itemValue] += itemStack.count;
            }
            else
            {
                inventory[itemStack.itemValue] = itemStack.count;
            }
        }

        foreach (ItemStack itemStack in invGridQuickAccess.GetItemStack())
        {
            if (inventory.ContainsKey(itemStack.itemValue))
            {
                inventory[itemStack.itemValue] += itemStack.count;
            }
            else
            {
                inventory[itemStack.itemValue] = itemStack.count;
            }
        }

        // The item held on the cursor counts too, so lifting a stack mid-drag does not hide the
        // recipes it feeds.
        if (NGuiDragAndDropItemRoot.item != null)
        {
            ItemStack itemStack = NGuiDragAndDropItemRoot.item.GetItemStack();
            if (inventory.ContainsKey(itemStack.itemValue))
            {
                inventory[itemStack.itemValue] += itemStack.count;
            }
            else
            {
                inventory[itemStack.itemValue] = itemStack.count;
            }
        }

        craftableRecipes.Clear();
        craftableRecipesCache.Clear();
        foreach (Recipe recipe in CraftingManager.GetRecipes())
        {
            // An empty tally ends the scan and leaves the list empty.
            if (inventory.Count == 0)
            {
                break;
            }
            if ((craftableRecipesCache.ContainsKey(recipe.GetName()) == false) && (recipe.craftingArea.Equals("campfire")) && (recipe.craftingToolType == craftingTool.type))
            {
                if (recipe.CanBeCraftedWith(inventory))
                {
                    craftableRecipes.Add(recipe.GetName());
                    craftableRecipesCache.Add(recipe.GetName(), recipe);
                }
            }
        }
        // Sorted by name so entries appear in alphabetical order.
        craftableRecipes.Sort();

        List<NGuiListItem> newListItemContent = new List<NGuiListItem>();
        for (int i = 0; i < craftableRecipes.Count; i++)
        {
            string recipeName = craftableRecipes[i];
            // Entries stay white until CraftingManager's shared crafted list holds the name, then
            // turn green; userData carries the same flag as a bool.
            bool alreadyCrafted = CraftingManager.AlreadyCraftedList.Contains(recipeName);

            // get recipe
            Recipe recipe = craftableRecipesCache[recipeName];
            if (recipe.craftingArea.Equals("campfire"))
            {
                NGuiListItem listItem = new NGuiListItem(recipeName, !alreadyCrafted ? colorUncrafted : colorCrafted) { userData = alreadyCrafted };
                newListItemContent.Add(listItem);
            }
        }
        SetContent(newListItemContent.ToArray());

    }

    public void AddRecipe(Recipe _r)
    {
        string recipeName = _r.GetName();

        // add exp if not already crafted
        if (CraftingManager.AlreadyCraftedList.Contains(recipeName) == false)
        {
            CraftingManager.AlreadyCraftedList.Add(recipeName);
            gameManager.World.GetLocalPlayer().AddExp(_r.unlockExpGain);
        }

        // recolor crafting queue
        for (int i = 0; i < content.Length; i++)
        {

            // An entry matches on either its localized text or its raw name. Only the first match
            // is recolored, along with its label if one exists, and its userData is set to true as
            // in a rebuild.
            if (content[i].text.Equals(Localization.Get(recipeName)) || content[i].text.Equals(recipeName))
            {
                content[i].color = colorCrafted;
                if (content[i].uiLabel) { content[i].uiLabel.color = colorCrafted; };
                content[i].userData = true;
                break;
            }
        }
    }

    protected void putItemsBackInBagAndQuickAccess()
    {
        foreach (ItemStack itemStack in invGridCampfire.GetItemStack())
        {
            ItemStack itemStackRef = itemStack;

            if (itemStackRef.IsEmpty() == false)
            {
                bool transferred = NGuiInvGrid.TransferItemStackToBagAndBeltNoUpdate(invGridBag, invGridQuickAccess, ref itemStackRef, null, null);
                if (!transferred)
                {
                    // What the bag and quick access cannot take falls to the ground, so it is not lost with the grid.
                    EntityPlayer player = gameManager.World.GetLocalPlayer();
                    gameManager.ItemDropServer(itemStackRef.Clone(), player.GetPosition(), Vector3.zero, player.entityId, 60f);
                }
            }
        }
        // The grid is cleared only after every stack has been moved or dropped; bag and quick
        // access then redraw once.
        invGridCampfire.ClearItemStack();
        invGridBag.UpdateContent();
        invGridQuickAccess.UpdateContent();
    }

    protected override void OnSelected(int _idx, string _text)
    {
        // Only the campfire and bag grids are checked here, but quick access must also be set.
        if (invGridCampfire == null)
        {
            return;
        }
        if (invGridBag == null)
        {
            return;
        }

        if (ClickItemSound != null)
        {
            NGUITools.PlaySound(ClickItemSound);
        }

        // These are all recipes registered under the selected text. The first one that CanCraft
        // reports above zero for bag plus quick access is used.
        Recipe[] recipes = CraftingManager.GetRecipes(_text);
        if (recipes.Length == 0)
        {
            return;
        }

        ItemStack[] oldBagItemStack = invGridBag.GetItemStack();
        ItemStack[] oldQuickAccessItemStack = invGridQuickAccess.GetItemStack();

        // Bag slots come first, then quick access. With 20 bag and 8 quick-access slots, combined
        // index 23 is quick-access slot 3.
        ItemStack[] oldTotalItemStack = ItemStack.CreateArray(oldBagItemStack.Length + oldQuickAccessItemStack.Length);
        for (int i = 0; i < oldTotalItemStack.Length; i++)
        {
            oldTotalItemStack[i] = (i < oldBagItemStack.Length) ? oldBagItemStack[i] : oldQuickAccessItemStack[i - oldBagItemStack.Length];
        }

        Recipe craftableRecipe = null;
        for (int i = 0; i < recipes.Length; i++)
        {
            if (recipes[i].CanCraft(oldTotalItemStack) > 0)
            {
                craftableRecipe = recipes[i];
                break;
            }
        }

        // With nothing craftable, the inputs are returned, the four input slots are emptied and
        // the selection is cleared.
        if (craftableRecipe == null)
        {
            putItemsBackInBagAndQuickAccess();
            invGridCampfire.SetInput(new ItemStack[] { ItemStack.Empty.Clone(), ItemStack.Empty.Clone(), ItemStack.Empty.Clone(), ItemStack.Empty.Clone() });
            invGridCampfire.SetSelectedRecipe(null);
            return;
        }

        if (craftableRecipe.tooltip != null)
        {
            gameManager.ShowTooltip(craftableRecipe.tooltip);
        }

        // put campfire items back in bag
        if (craftableRecipe.Equals(invGridCampfire.GetCraftableRecipe(), true) == false)
        {
            // Switching recipes returns the current inputs first; choosing the same recipe again
            // keeps them and adds another batch below.
            putItemsBackInBagAndQuickAccess();

            // refresh
            for (int i = 0; i < oldTotalItemStack.Length; i++)
            {
                oldTotalItemStack[i] = (i < oldBagItemStack.Length) ? oldBagItemStack[i] : oldQuickAccessItemStack[i - oldBagItemStack.Length];
            }
        }

        // Takes one batch of ingredients from the combined array. The array is then split at the
        // bag length back into the two grids.
        craftableRecipe.RemoveRecipeFromItemStack(oldTotalItemStack, 1);

        invGridBag.SetContent(ItemStack.Clone(oldTotalItemStack, 0, oldBagItemStack.Length));
        invGridQuickAccess.SetContent(ItemStack.Clone(oldTotalItemStack, oldBagItemStack.Length, oldQuickAccessItemStack.Length));

        // Each ingredient goes into whichever comes first: an empty input slot or a slot already
        // holding its type. An ingredient with no such slot is not placed.
        ItemStack[] newInputItemStacks = ItemStack.Clone(invGridCampfire.GetItemStack());
        for (int i = 0; i < craftableRecipe.ingredients.Count; i++)
        {
            for (int j = 0; j < invGridCampfire.GetItemStack().Length; j++)
            {
                if (newInputItemStacks[j].itemValue.type.Equals(ItemValue.None.type))
                {
                    newInputItemStacks[j] = craftableRecipe.ingredients[i];
                    break;
                }
                else if (invGridCampfire.GetItemStack()[j].itemValue.type.Equals(craftableRecipe.ingredients[i].itemValue.type))
                {
                    newInputItemStacks[j].count += craftableRecipe.ingredients[i].count;
                    break;
                }
            }
        }

        invGridCampfire.SetInput(ItemStack.Clone(newInputItemStacks));
        invGridCampfire.SetSelectedRecipe(craftableRecipe);
        if (CraftingManager.AlreadyCraftedList.Contains(ItemClass.GetForId(craftableRecipe.itemValueType).GetItemName()))
        {
            invGridCampfire.SetSelectedRecipe(craftableRecipe);
        }
        // Rebuilds the list, since ingredients have just moved between grids.
        updateCookableItems();
    }

    public void OnInvGridItemRemoved(NGuiInvGrid _invGrid, int _idx, ItemStack _itemStack)
    {
        onBagOrQuickAccessChanged();
    }

    public void OnInvGridItemAdded(NGuiInvGrid _invGrid, int _idx, ItemStack _itemStack)
    {
        onBagOrQuickAccessChanged();
    }

    protected void onBagOrQuickAccessChanged()
    {
        // Change events are ignored until the bag, quick-access and utensil grids are all present.
        if ((invGridBag == null) || (invGridQuickAccess == null) || (invGridUtensil == null))
        {
            return;
        }

        updateCookableItems();
    }
}
