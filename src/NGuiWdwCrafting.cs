using UnityEngine;

/// <summary>The workbench window: its setup readies the crafting grid, and opening it opens the bag and toolbelt that crafting fills, and lists what they can craft.</summary>
public class NGuiWdwCrafting : MonoBehaviour
{
	protected void Awake()
	{
		transform.Find("Grid").GetComponent<NGuiInvGridCrafting>().Initialize();
	}

	protected void OnOpen()
	{
		GameManager.Instance.windowManager.Open(EnumNGUIWindow.Bag.ToString(), false, false);
		GameManager.Instance.windowManager.Open(EnumNGUIWindow.Toolbelt.ToString(), false, false);
		transform.Find("RecipeList").GetComponent<NGuiListCraftableItems>().RefreshCraftableItems();
	}
}
