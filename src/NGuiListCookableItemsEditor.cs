/*
 * Edits the campfire recipes that use the utensil in the utensil grid. GetRecipeList fills the
 * list with those recipes plus a "<new item>" placeholder. Selecting an entry first writes the
 * grid and craft-time edits back into the previous recipe, then loads the new recipe into the
 * ingredient, result and utensil grids. A change in the utensil grid commits the open edits,
 * clears the selection, reshapes the ingredient grid through the ChangeLayout coroutine and
 * rebuilds the list. The save button re-registers the listed recipes with CraftingManager and
 * writes recipes.xml. m_SelectedIndex and m_SelectedRecipe carry the current selection between all
 * of these, and the code treats index 0 as the placeholder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NGuiListCookableItemsEditor : NGuiList, INGuiButtonOnClick, IInvGridChangedListener
{
    /// <summary>
    /// Text of the placeholder entry, whose item has no userData until an output item is dropped
    /// into the result grid; UpdateList compares against it to avoid inserting a second
    /// placeholder.
    /// </summary>
    private const string cNewText = "<new item>";

    /// <summary>
    /// Scene references set in the inspector; Awake resolves each to its component, and any of them
    /// may be left unset.
    /// </summary>
    public Transform InvGridCraftingGrid;
    public Transform InvGridCraftedItemGrid;
    public Transform InvGridUtensilGrid;
    public Transform OutputLabel;
    public Transform edtCraftTime;
    public Transform BtnSave;

    /// <summary>
    /// These stay null when the matching Transform is unset, which is why OnSelected and
    /// UpdateInvGrids check the grids before touching them.
    /// </summary>
    private NGuiInvGrid m_InvGridCraftingGrid;
    private NGuiInvGrid m_InvGridCraftedItemGrid;
    private NGuiInvGrid m_InvGridUtensilGrid;
    private UIInput m_UIInputCraftTime;
    private UILabel m_UILabelOutput;

    /// <summary>
    /// The layout grid whose first four child cells ChangeLayout shows or hides per utensil.
    /// </summary>
    private UIGrid m_UIGridCraftingGrid;
    private List<NGuiListItem> m_Items;
    private Recipe m_SelectedRecipe;
    /// <summary>
    /// -1 means nothing is selected; UpdateRecipe writes back only when this is above 0, so edits
    /// made while the placeholder is selected are never stored.
    /// </summary>
    private int m_SelectedIndex = -1;
    /// <summary>
    /// Filters the recipe list. It starts as ItemValue.None and is replaced only when the utensil
    /// grid changes and holds at least one stack.
    /// </summary>
    private ItemValue m_SelectedUtensil = ItemValue.None;

    protected override void Awake()
    {
        base.Awake();

        if (InvGridCraftingGrid != null)
        {
            m_InvGridCraftingGrid = InvGridCraftingGrid.GetComponent<NGuiInvGrid>();
            // Registering as change listener routes every add or remove in this grid to
            // OnInvGridItemAdded or OnInvGridItemRemoved, and from there to UpdateInvGrids.
            m_InvGridCraftingGrid.AddChangeListener(this);
            // ChangeLayout waits on this UIGrid's children and toggles them, so this child path
            // must exist under the crafting grid.
            m_UIGridCraftingGrid = InvGridCraftingGrid.transform.FindChild("GridPanel/UIGrid").GetComponent<UIGrid>();
        }

        if (InvGridCraftedItemGrid != null)
        {
            m_InvGridCraftedItemGrid = InvGridCraftedItemGrid.GetComponent<NGuiInvGrid>();
            m_InvGridCraftedItemGrid.AddChangeListener(this);
        }  
               
        if (InvGridUtensilGrid != null)
        {
            m_InvGridUtensilGrid = InvGridUtensilGrid.GetComponent<NGuiInvGrid>();
            m_InvGridUtensilGrid.AddChangeListener(this);
        }

        if (BtnSave != null)
        {
            if (BtnSave.GetComponent<NGuiButtonOnClickHandler>() != null)
            {
                BtnSave.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
            }
        }

        if (edtCraftTime != null)
        {
            if (edtCraftTime.GetComponent<UIInput>() != null)
            {
                m_UIInputCraftTime = edtCraftTime.GetComponent<UIInput>();
            }
        }

        if (OutputLabel != null)
        {
            if (OutputLabel.GetComponent<UILabel>() != null)
            {
                m_UILabelOutput = OutputLabel.GetComponent<UILabel>();
            }
        }
    }

    protected void OnEnable()
    {
        // Rebuilds the list on every enable, so unsaved edits are dropped unless they were written
        // into recipe objects held by CraftingManager.
        GetRecipeList();

        // Runs as a coroutine because the grid's cells may not exist yet in the frame the panel is
        // enabled.
        StartCoroutine(ChangeLayout());

    }

    protected void GetRecipeList()
    {
       Recipe[] recipes = CraftingManager.GetAllRecipes();

        m_Items = new List<NGuiListItem>();

        foreach (Recipe recipe in recipes)
        {
            // Only campfire recipes qualify. Among those, only recipes whose craftingToolType
            // equals the selected utensil's type are listed. For example, with a stick selected, a
            // campfire recipe using the stick's type is shown, while recipes for other tools or
            // areas are skipped.
            if (recipe.craftingArea != "campfire")
                continue;

            if ((recipe != null) && (m_SelectedUtensil != null) && (recipe.craftingToolType == m_SelectedUtensil.type))
            {
                NGuiListItem newItem = new NGuiListItem(recipe.GetName(), Color.white);
                // The recipe object itself is stored as userData, so later edits through the list
                // change that same recipe.
                newItem.userData = recipe;
                m_Items.Add(newItem);
            }
        }

        UpdateList();
    }

    protected void OnDisable() 
    {

    }

    /// <summary>
    /// Refreshes entry texts from recipe names, ensures a placeholder exists, sorts by text, pushes
    /// the items to the list and reselects the edited recipe by reference.
    /// </summary>
    private void UpdateList()
    {
        // An empty list gets the placeholder here. Its userData is null, so the check below does
        // not add a second one.
        if (m_Items.Count == 0)
            m_Items.Add(new NGuiListItem(cNewText, Color.yellow));

        foreach (NGuiListItem item in m_Items)
        {
            if (item.userData is Recipe)
                item.text = ((Recipe)item.userData).GetName();
        }
                      
        // After UpdateInvGrids attaches a new recipe to the placeholder item, the loop above
        // renames that item to the recipe's name, and this check inserts a fresh placeholder in
        // front.
        if ((m_Items[0].userData != null) && (!m_Items[0].text.Equals(cNewText)))
            m_Items.Insert(0, new NGuiListItem(cNewText, Color.yellow));
        
        // Sorting moves entries, so earlier indices no longer hold; the loop below finds the
        // selected recipe again and updates m_SelectedIndex.
        m_Items.Sort(delegate(NGuiListItem firstItem, NGuiListItem secondItem) { return firstItem.text.CompareTo(secondItem.text); } );

        SetContent(m_Items.ToArray());

        for (int i = 0; (m_SelectedRecipe != null) && (i < m_Items.Count); i++)
        {
            if (m_Items[i].userData == m_SelectedRecipe)
            {
                m_SelectedIndex = i;
                this.Select(this.m_SelectedIndex);

                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the selected recipe's ingredients from scratch. The list is cleared, then each
    /// non-empty stack is appended in grid order, so empty cells drop out. For example, 2x2 cells
    /// [meat, empty, empty, water] give [meat, water].
    /// </summary>
    private void UpdateRecipe()
    {
        if (m_SelectedIndex <= 0)
            return;

        if (m_SelectedRecipe == null)
            return;

        m_SelectedRecipe.ingredients.Clear();

        CraftingGrid grid1 = new CraftingGrid(m_InvGridCraftingGrid.GetItemStack(), m_InvGridCraftingGrid.col, m_InvGridCraftingGrid.row);
        int idx1 = 0;

        foreach (ItemStack itemstack in m_InvGridCraftingGrid.GetItemStack())
        {
            if (!itemstack.IsEmpty())
            {
                Vector2i GridPos1 = grid1.IdxToGridPos(idx1);

                m_SelectedRecipe.ingredients.Add(itemstack);
            }

            idx1++;
        }
        
        // The tool type changes only when a non-empty utensil is set; a new recipe gets its tool
        // type here, not in UpdateInvGrids.
        if (!m_SelectedUtensil.Equals(null) && !m_SelectedUtensil.IsEmpty())
        {
            m_SelectedRecipe.craftingToolType = m_SelectedUtensil.type;
        }

        // Empty or unparsable text leaves the previous craftingTime unchanged.
        if (m_UIInputCraftTime.value.Length > 0)
        {
            float result = 0;
            bool success = Utils.TryParseFloat(m_UIInputCraftTime.value, out result);

            if (success)
                m_SelectedRecipe.craftingTime = result;
        }
    }

    protected override void OnSelected(int _idx, string _text)
    {
        if (m_InvGridCraftingGrid == null)
            return;

        if (m_InvGridCraftedItemGrid == null)
            return;

        if (m_InvGridUtensilGrid == null)
            return;

        // Indices outside content are ignored before any state changes.
        if (_idx < 0 || _idx >= content.Length)
            return;

        // update old recipe
        UpdateRecipe();

        m_SelectedIndex = _idx;
        m_SelectedRecipe = (Recipe)content[m_SelectedIndex].userData;
        
        m_InvGridCraftingGrid.ClearItemStack();
        m_InvGridCraftedItemGrid.ClearItemStack();

        // For the placeholder the ingredient and result grids stay empty, while the utensil grid,
        // craft-time field and output label keep their earlier values.
        if (content[this.m_SelectedIndex].userData == null)
            return;  

        // insert new ingredients
        m_InvGridCraftingGrid.ClearItemStack();
        foreach (ItemStack itemstack in ((Recipe)content[this.m_SelectedIndex].userData).ingredients)
        {
            // Ingredients are added one by one and the grid is redrawn once afterwards.
            this.m_InvGridCraftingGrid.AddItemStackAllOrNone(itemstack);
        }
        this.m_InvGridCraftingGrid.UpdateContent();

        // update crafting time and result configuration
        
        this.m_InvGridCraftedItemGrid.SetContent(new ItemStack[] { new ItemStack(new ItemValue(this.m_SelectedRecipe.itemValueType, false), this.m_SelectedRecipe.count) });
        // The result grid gets one stack of the output item with the recipe's count, and the
        // utensil grid gets a single stack of the recipe's tool type.
        this.m_InvGridUtensilGrid.SetContent(new ItemStack[] { new ItemStack(new ItemValue(this.m_SelectedRecipe.craftingToolType, false), 1) });

        m_UIInputCraftTime.value = m_SelectedRecipe.craftingTime.ToString();
        // The label shows the localized name of the output item's class.
        m_UILabelOutput.text = Localization.Get(ItemClass.GetForId(this.m_SelectedRecipe.itemValueType).Name);        
    }

    public void OnInvGridItemRemoved(NGuiInvGrid _invGrid, int _idx, ItemStack _itemStack)
    {
        // Removals and additions are handled alike, so any change in a grid leads to the same
        // update.
        UpdateInvGrids(_invGrid);
    }

    public void OnInvGridItemAdded(NGuiInvGrid _invGrid, int _idx, ItemStack _itemStack)
    {
        UpdateInvGrids(_invGrid);
    }

    /// <summary>
    /// Dispatches by the grid that changed. A utensil change commits the edits and resets the view,
    /// an ingredient change marks the entry unsaved, and a non-empty result slot creates or updates
    /// a recipe.
    /// </summary>
    private void UpdateInvGrids(NGuiInvGrid _invGrid)
    {
        // A null utensil grid never equals the sender, so only the two grids tested here are
        // needed for the branches below.
        if (m_InvGridCraftingGrid == null || m_InvGridCraftedItemGrid == null)
            return;

        if (_invGrid == m_InvGridUtensilGrid)
        {
            // The selected recipe keeps its edits and is let go: the grids and the list now belong to the new utensil.
            UpdateRecipe();
            m_SelectedRecipe = null;
            m_SelectedIndex = -1;
            m_InvGridCraftingGrid.ClearItemStack();
            m_InvGridCraftedItemGrid.ClearItemStack();
            
            ItemStack[] grid = m_InvGridUtensilGrid.GetItemStack();
            
            // An empty utensil grid keeps the previous utensil, so the list and layout are rebuilt
            // for the same utensil.
            if (grid != null && grid.Length > 0)
                m_SelectedUtensil = grid[0].itemValue;

            // Both the layout and the list read the m_SelectedUtensil value set just above.
            StartCoroutine(ChangeLayout());
            GetRecipeList();
            return;
        }

        // Ingredient and result changes are ignored while nothing is selected.
        if (m_SelectedIndex < 0)
            return;

        if (_invGrid == m_InvGridCraftingGrid)
        {
             // Red marks unsaved edits; the save button turns entries white again only after a
             // successful save.
             content[m_SelectedIndex].color = Color.red;
             content[m_SelectedIndex].uiLabel.color = content[m_SelectedIndex].color;
        }

        if (_invGrid == m_InvGridCraftedItemGrid)
        {
            // Only the first slot of the result grid is read as the recipe output.
            ItemStack itemstack = m_InvGridCraftedItemGrid.GetItemStack()[0];
            if (!itemstack.IsEmpty())
            {
                Recipe _recipe = null;
                // Selecting the placeholder means a new recipe: it is attached to the first list
                // item, and the UpdateList call below names that item and inserts a fresh
                // placeholder.
                if (m_SelectedIndex == 0)
                {
                    _recipe = new Recipe();
                    m_Items[0].userData = _recipe;
                }
                else
                {
                    _recipe = (Recipe)this.content[m_SelectedIndex].userData;
                }

                m_SelectedRecipe = _recipe;

                m_UILabelOutput.text = Localization.Get(ItemClass.GetForId(itemstack.itemValue.type).Name);

                _recipe.itemValueType = itemstack.itemValue.type;
                _recipe.count = itemstack.count;
                // Fixing the area to campfire keeps the recipe in GetRecipeList and in the
                // campfire set handled on save.
                _recipe.craftingArea = "campfire";

                content[m_SelectedIndex].color = Color.red;

                UpdateList();
            }
        }
    }

    /// <summary>
    /// Waits frame by frame until the UIGrid has children, because the code below uses child cells
    /// 0 to 3. cookingPot, cookingGrill and beaker get a 2x2 grid with all four cells shown. stick
    /// gets 1x1 with only the first cell shown, at a shifted position. Any other utensil, or none,
    /// gets 1x1 with every cell hidden. The row and col values also shape the CraftingGrid built in
    /// UpdateRecipe.
    /// </summary>
    private IEnumerator ChangeLayout()
    {
        while (m_UIGridCraftingGrid.transform.childCount == 0)
        {
            yield return new WaitForEndOfFrame();
        }
        
        string utensilName = string.Empty;
                
        // Type 0 is treated as no utensil; the name stays empty and the last branch applies.
        if (m_SelectedUtensil.type != 0)
            utensilName = ItemClass.GetForId(m_SelectedUtensil.type).GetItemName();


        if (utensilName.Equals("cookingPot"))
        {
           m_InvGridCraftingGrid.row = 2;
           m_InvGridCraftingGrid.col = 2;
           m_UIGridCraftingGrid.maxPerLine = 2;
           m_UIGridCraftingGrid.transform.GetChild(0).gameObject.SetActive(true);
           m_UIGridCraftingGrid.transform.GetChild(1).gameObject.SetActive(true);
           m_UIGridCraftingGrid.transform.GetChild(2).gameObject.SetActive(true);
           m_UIGridCraftingGrid.transform.GetChild(3).gameObject.SetActive(true);
           m_UIGridCraftingGrid.transform.localPosition = Vector3.zero;
        }         
        else if (utensilName.Equals("stick"))
        {
            m_InvGridCraftingGrid.row = 1;
            m_InvGridCraftingGrid.col = 1;
            m_UIGridCraftingGrid.maxPerLine = 2;
            m_UIGridCraftingGrid.transform.GetChild(0).gameObject.SetActive(true);
            m_UIGridCraftingGrid.transform.GetChild(1).gameObject.SetActive(false);
            m_UIGridCraftingGrid.transform.GetChild(2).gameObject.SetActive(false);
            m_UIGridCraftingGrid.transform.GetChild(3).gameObject.SetActive(false);

            m_UIGridCraftingGrid.transform.localPosition = new Vector3(71, -45, 0);
        }
        else if (utensilName.Equals("cookingGrill"))
        {
            m_InvGridCraftingGrid.row = 2;
            m_InvGridCraftingGrid.col = 2;
            m_UIGridCraftingGrid.maxPerLine = 2;
            m_UIGridCraftingGrid.transform.GetChild(0).gameObject.SetActive(true);
            m_UIGridCraftingGrid.transform.GetChild(1).gameObject.SetActive(true);
            m_UIGridCraftingGrid.transform.GetChild(2).gameObject.SetActive(true);
            m_UIGridCraftingGrid.transform.GetChild(3).gameObject.SetActive(true);
            m_UIGridCraftingGrid.transform.localPosition = Vector3.zero;

        }
        else if (utensilName.Equals("beaker"))
        {
            m_InvGridCraftingGrid.row = 2;
            m_InvGridCraftingGrid.col = 2;
            m_UIGridCraftingGrid.maxPerLine = 2;
            m_UIGridCraftingGrid.transform.GetChild(0).gameObject.SetActive(true);
            m_UIGridCraftingGrid.transform.GetChild(1).gameObject.SetActive(true);
            m_UIGridCraftingGrid.transform.GetChild(2).gameObject.SetActive(true);
            m_UIGridCraftingGrid.transform.GetChild(3).gameObject.SetActive(true);
            m_UIGridCraftingGrid.transform.localPosition = new Vector3(0, 0, 0);

        }
        else
        {
            m_InvGridCraftingGrid.row = 1;
            m_InvGridCraftingGrid.col = 1;
            m_UIGridCraftingGrid.maxPerLine = 2;
            m_UIGridCraftingGrid.transform.GetChild(0).gameObject.SetActive(false);
            m_UIGridCraftingGrid.transform.GetChild(1).gameObject.SetActive(false);
            m_UIGridCraftingGrid.transform.GetChild(2).gameObject.SetActive(false);
            m_UIGridCraftingGrid.transform.GetChild(3).gameObject.SetActive(false);
            m_UIGridCraftingGrid.transform.localPosition = Vector3.zero;
        }
        // Repositions the grid so the cells that are still shown are laid out again after the
        // toggles.
        m_UIGridCraftingGrid.Reposition();

    }

    public void NGuiButtonOnClick(Transform _t)
    {
        // update current recipe first
        UpdateRecipe();

        // Passes the campfire area and the selected utensil to CraftingManager before the listed
        // recipes are added back.
        CraftingManager.ClearCraftAreaRecipes("campfire", m_SelectedUtensil);

        foreach (NGuiListItem item in this.content)
        {
            // avoid empty data
            if (item.userData == null)
                continue;

            Recipe r1 = (Recipe)item.userData;
            // Recipes without ingredients are skipped unless wildcardForgeCategory is set.
            if (r1.ingredients.Count == 0 && !r1.wildcardForgeCategory)
                continue;

            bool success = false;

            // A listed recipe is re-added only when no recipe still in CraftingManager matches it
            // on ingredient count, area, tool type, craft time, name and each ingredient by
            // position.
            foreach (Recipe r2 in CraftingManager.GetAllRecipes())
            {
                // avoid unfinished data
                if (r1.ingredients.Count != r2.ingredients.Count)
                    continue;

                if (r1.craftingArea != r2.craftingArea)
                    continue;

                if (r1.craftingToolType != r2.craftingToolType)
                    continue;

                if (r1.craftingTime != r2.craftingTime)
                    continue;

                if (r1.GetName() != r2.GetName())
                    continue;

                bool found = true;
                for (int i = 0; i < r2.ingredients.Count; i++)
                {
                    if (!r1.ingredients[i].Equals(r2.ingredients[i]))
                    {
                        found = false;
                        break;
                    }
                }

                if (found)
                {
                    success = true;
                    break;
                }
            }

            if (success)
                continue;

            CraftingManager.AddRecipe(r1);
        }

        // Saves to recipes.xml under the game's Data/Config directory; colors are reset only when
        // this returns true.
        bool bRes = RecipesFromXml.SaveRecipes(Utils.GetGameDir("Data/Config") + "/recipes.xml");

        // reset UI colors, once saved
        foreach (NGuiListItem item in m_Items)
        {
            if (bRes && item.userData != null)
            {
                // Only recipe entries turn white, so the yellow placeholder keeps its color.
                item.color = Color.white;
                item.uiLabel.color = item.color;
            }
        }
    }    
}
