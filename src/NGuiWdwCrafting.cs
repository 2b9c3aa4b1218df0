using UnityEngine;

/// <summary>The workbench window: its setup readies the crafting grid, and opening it opens the bag and toolbelt that crafting fills.</summary>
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
	}
}
