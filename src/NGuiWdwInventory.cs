using UnityEngine;

/// <summary>The bag window, or with IsToolbelt the toolbelt window: on opening in a game, its "Grid" shows the local player's bag or toolbelt.</summary>
public class NGuiWdwInventory : MonoBehaviour
{
	public bool IsToolbelt;

	protected void OnOpen()
	{
		World world = GameManager.Instance.World;
		if (world != null)
		{
			EntityPlayer player = world.GetLocalPlayer();
			Inventory inventory = IsToolbelt ? player.inventory : player.bag;
			NGuiInvGridInventory grid = transform.Find("Grid").GetComponent<NGuiInvGridInventory>();
			grid.SetInventory(inventory);
			grid.OnInventoryChanged(inventory);
		}
	}
}
