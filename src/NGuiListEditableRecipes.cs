/*
 * Edits general recipes, meaning those with an empty or null crafting area, using an ingredient
 * grid, a result grid and three numeric fields. The list is built only on the first enable and
 * keeps a "<new item>" placeholder. Selecting an entry commits the edits to the previous recipe
 * and loads the new one; the placeholder instead gets default field values. Save clears the
 * general recipes in CraftingManager, adds every listed recipe that has ingredients or the
 * wildcard flag, logs recipes it reports as duplicates, and writes recipes.xml.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGuiListEditableRecipes : NGuiList, INGuiButtonOnClick, IInvGridChangedListener
{
    /// <summary>
    /// Text of the placeholder entry. It has no userData until an output item is dropped into the
    /// result grid.
    /// </summary>
    private const string cNewText = "<new item>";

    public Transform InvGridCraftingGrid;
    public Transform InvGridCraftedItemGrid;
    public Transform BtnSave;

    public Transform edtCraftTime;
    public Transform edtLearnExp;
    public Transform edtCraftExp;

    private UIInput m_UIInputCraftTime;
    private UIInput m_UIInputLearnExp;
    private UIInput m_UIInputCraftExp;

    private NGuiInvGrid m_InvGridCraftingGrid;
    private NGuiInvGrid m_InvGridCraftedItemGrid;
    private List<NGuiListItem> m_Items;
    private Recipe m_SelectedRecipe;

    /// <summary>
    /// -1 means nothing is selected; UpdateRecipe writes back only when this is above 0.
    /// </summary>
    private int m_SelectedIndex = -1;

    /// <summary>
    /// Defaults shown in the three fields when the placeholder is selected. They reach a recipe
    /// only after it exists and UpdateRecipe runs.
    /// </summary>
    private int m_CraftTime = 1;
    private int m_LearnExp = 20;
    private int m_CraftExp = 1;

    protected override void Awake()
    {
        base.Awake();

        if (InvGridCraftingGrid != null)
        {
            m_InvGridCraftingGrid = InvGridCraftingGrid.GetComponent<NGuiInvGrid>();
            // Change events from both grids arrive through the listener methods at UpdateInvGrids.
            m_InvGridCraftingGrid.AddChangeListener(this);
        }

        if (InvGridCraftedItemGrid != null)
        {
            m_InvGridCraftedItemGrid = InvGridCraftedItemGrid.GetComponent<NGuiInvGrid>();
            m_InvGridCraftedItemGrid.AddChangeListener(this);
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

        if (edtLearnExp != null)
        {
            if (edtLearnExp.GetComponent<UIInput>() != null)
            {
                m_UIInputLearnExp = edtLearnExp.GetComponent<UIInput>();
            }
        }

        if (edtCraftExp != null)
        {
            if (edtCraftExp.GetComponent<UIInput>() != null)
            {
                m_UIInputCraftExp = edtCraftExp.GetComponent<UIInput>();
            }
        }
    }

    protected void OnEnable()
    {
        // After the first build, later enables keep m_Items, so unsaved edits survive hiding and
        // showing the panel.
        if (m_Items != null)
            return;

        Recipe[] recipes = CraftingManager.GetAllRecipes();

        m_Items = new List<NGuiListItem>();

        foreach (Recipe recipe in recipes)
        {
            // Recipes with any non-empty area are skipped; only those with a null or empty area
            // are listed.
            if (recipe.craftingArea != null && recipe.craftingArea.Length != 0)
                continue;

            NGuiListItem newItem = new NGuiListItem(recipe.GetName(), Color.white);
            newItem.userData = recipe;
            m_Items.Add(newItem);
        }

        UpdateList();
    }

    protected void OnDisable() 
    {

    }

    /// <summary>
    /// Refreshes texts from recipe names, keeps a placeholder, sorts by text and reselects the
    /// edited recipe by reference. The placeholder is inserted when the list is empty or its first
    /// item already holds a recipe, for example right after UpdateInvGrids gives the placeholder a
    /// recipe.
    /// </summary>
    private void UpdateList()
    {
        foreach (NGuiListItem item in m_Items)
        {
            if (item.userData is Recipe)
                item.text = ((Recipe)item.userData).GetName();
        }
                      
        if (m_Items.Count == 0 || m_Items[0].userData != null)
            m_Items.Insert(0, new NGuiListItem(cNewText, Color.yellow));

        // Sorting moves entries; the loop below finds the selected recipe again and updates
        // m_SelectedIndex.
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
    /// Rebuilds the selected recipe's ingredients from the grid. After the clear, each non-empty
    /// stack is appended in grid order, so [meat, empty, water] becomes [meat, water]. Empty or
    /// unparsable field text leaves the matching value unchanged.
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
        int x_idx = 0;

        foreach (ItemStack itemstack in m_InvGridCraftingGrid.GetItemStack())
        {
            if (!itemstack.IsEmpty())
            {
                Vector2i GridPos1 = grid1.IdxToGridPos(idx1);

                if (x_idx < m_SelectedRecipe.ingredients.Count)
                {
                    m_SelectedRecipe.ingredients[x_idx] = itemstack;
                    x_idx++;
                }
                else
                {
                    m_SelectedRecipe.ingredients.Add(itemstack);
                    x_idx++;
                }
            }

            idx1++;
        }
        
        if (m_UIInputCraftTime.value.Length > 0)
        {
            float result = 0;
                        
            if (Utils.TryParseFloat(m_UIInputCraftTime.value, out result))
            {
                m_SelectedRecipe.craftingTime = result;
            }
        }

        if (m_UIInputLearnExp.value.Length > 0)
        {
            float result = 0;

            if (Utils.TryParseFloat(m_UIInputLearnExp.value, out result))
            {
                // The parsed float is cast to int, which drops the fraction: 20.7 is stored as 20.
                m_SelectedRecipe.unlockExpGain = (int)result;
            }
        }

        if (m_UIInputCraftExp.value.Length > 0)
        {
            float result = 0;

            if (Utils.TryParseFloat(m_UIInputCraftExp.value, out result))
            {
                m_SelectedRecipe.craftExpGain = (int)result;
            }
        }
    }

    protected override void OnSelected(int _idx, string _text)
    {
        if (m_InvGridCraftingGrid == null)
            return;

        if (m_InvGridCraftedItemGrid == null)
            return;

        if (_idx < 0 || _idx >= content.Length)
            return;

        // update old recipe
        UpdateRecipe();

        m_SelectedIndex = _idx;
        m_SelectedRecipe = (Recipe)content[m_SelectedIndex].userData;

        m_InvGridCraftingGrid.ClearItemStack();
        m_InvGridCraftedItemGrid.ClearItemStack();

        // default when create new recipe
        if (content[this.m_SelectedIndex].userData == null)
        {
            m_UIInputCraftTime.value = m_CraftTime.ToString();
            m_UIInputLearnExp.value = m_LearnExp.ToString();
            m_UIInputCraftExp.value = m_CraftExp.ToString();
        }
        else
        {
            int cnt = 0;
            foreach (ItemStack itemstack in ((Recipe)content[m_SelectedIndex].userData).ingredients)
            {
                // The grid gets clones rather than the recipe's own stacks; the recipe's list
                // changes only when UpdateRecipe rebuilds it.
                m_InvGridCraftingGrid.AddItemStackNoUpdate(itemstack.Clone());
                cnt++;
            }

            m_InvGridCraftedItemGrid.SetContent(new ItemStack[] { new ItemStack(new ItemValue(this.m_SelectedRecipe.itemValueType, false), this.m_SelectedRecipe.count) });

            m_UIInputCraftTime.value = m_SelectedRecipe.craftingTime.ToString();
            m_UIInputLearnExp.value = m_SelectedRecipe.unlockExpGain.ToString();
            m_UIInputCraftExp.value = m_SelectedRecipe.craftExpGain.ToString();
        }
        // Items are added without redrawing, then both grids are redrawn once, covering both the
        // placeholder and the recipe path.
        m_InvGridCraftingGrid.UpdateContent();
        m_InvGridCraftedItemGrid.UpdateContent();
    }

    public void OnInvGridItemRemoved(NGuiInvGrid _invGrid, int _idx, ItemStack _itemStack)
    {
        UpdateInvGrids(_invGrid);
    }

    public void OnInvGridItemAdded(NGuiInvGrid _invGrid, int _idx, ItemStack _itemStack)
    {
        UpdateInvGrids(_invGrid);
    }

    /// <summary>
    /// With a selection, an ingredient change marks the entry red as unsaved. A non-empty result
    /// slot sets the output item and count, and on the placeholder it first attaches a new Recipe.
    /// The area stays unset, so the recipe is still listed here as general.
    /// </summary>
    private void UpdateInvGrids(NGuiInvGrid _invGrid)
    {
        if (m_SelectedIndex < 0)
            return;

        if (m_InvGridCraftingGrid == null || m_InvGridCraftedItemGrid == null)
            return;

        if (_invGrid == m_InvGridCraftingGrid)
        {
             content[m_SelectedIndex].color = Color.red;
             content[m_SelectedIndex].uiLabel.color = content[m_SelectedIndex].color;
        }

        if (_invGrid == m_InvGridCraftedItemGrid)
        {
            ItemStack itemstack = m_InvGridCraftedItemGrid.GetItemStack()[0];
            if (!itemstack.IsEmpty())
            {
                Recipe _recipe = null;
                if (m_SelectedIndex == 0)
                {
                    _recipe = new Recipe();
                    // The first list item gets the new recipe; the UpdateList call below renames
                    // it and inserts a fresh placeholder.
                    m_Items[0].userData = _recipe;
                }
                else
                {
                    _recipe = (Recipe)this.content[m_SelectedIndex].userData;
                }

                m_SelectedRecipe = _recipe;

                _recipe.itemValueType = itemstack.itemValue.type;
                _recipe.count = itemstack.count;

                content[m_SelectedIndex].color = Color.red;

                UpdateList();
            }
        }
    }

    public void NGuiButtonOnClick(Transform _t)
    {
        // update current recipe first
        UpdateRecipe();

        // Every listed recipe that passes the checks below is added back after this call.
        CraftingManager.ClearAllGeneralRecipes();

        foreach (NGuiListItem item in this.content)
        {
            // avoid empty data
            if (item.userData == null)
                continue;

            Recipe r1 = (Recipe)item.userData;
            if (r1 == null)
                continue;

            // Recipes without ingredients are skipped unless wildcardForgeCategory is set.
            if (r1.ingredients.Count == 0 && !r1.wildcardForgeCategory)
                continue;

            // This scan only writes to the error log; r1 is added below whatever it finds.
            foreach (Recipe r2 in CraftingManager.GetAllRecipes())
            {
                if (r2.Equals(r1, true)) 
                    continue;

                // avoid unfinished data
                if (r1.ingredients.Count != r2.ingredients.Count) 
                    continue;

                if (r1.ingredients != r2.ingredients) 
                    continue;

                if (r1.craftingArea != r2.craftingArea) 
                    continue;

                if (r1.craftingToolType != r2.craftingToolType) 
                    continue;

                if (r1.craftingTime != r2.craftingTime) 
                    continue;

                if (r1.unlockExpGain != r2.unlockExpGain) 
                    continue;

                if (r1.craftExpGain != r2.craftExpGain) 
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
                    Log.Error("Duplicate recipe found! R1=" + r1.GetName() + " R2=" + r2.GetName());
                }
            }

            CraftingManager.AddRecipe(r1);
        }

        // Saves to recipes.xml under the game's Data/Config directory; list colors are reset only
        // when this returns true.
        bool bRes = RecipesFromXml.SaveRecipes(Utils.GetGameDir("Data/Config") + "/recipes.xml");

        // reset UI colors, once saved
        foreach (NGuiListItem item in m_Items)
        {
            if (bRes && item.userData != null)
            {
                item.color = Color.white;
                item.uiLabel.color = item.color;
            }
        }
    }
}
