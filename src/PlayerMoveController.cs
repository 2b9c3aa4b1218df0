using UnityEngine;

/// <summary>
/// Moves the player from the input; the mouse and controller options are read from the prefs. On
/// the player: the key bound to inpActivate activates the block in front of the player (a forge or a
/// campfire opens its window), the one bound to inpToggle switches the held toolbelt item.
/// </summary>
public class PlayerMoveController : MonoBehaviour
{
	private static float mouseSensitivity;

	private static bool bInvertMouse;

	private static bool bAllowController;

	/// <summary>Rereads the control options from the prefs.</summary>
	public static void UpdateControlsOptions()
	{
		mouseSensitivity = GamePrefs.GetFloat(EnumGamePrefs.OptionsMouseSensitivity);
		bInvertMouse = GamePrefs.GetBool(EnumGamePrefs.OptionsInvertMouse);
		bAllowController = GamePrefs.GetBool(EnumGamePrefs.OptionsAllowController);
	}

	protected void OnGUI()
	{
		if (Event.current.type != EventType.KeyDown)
		{
			return;
		}
		if (isBound("inpActivate"))
		{
			activateBlock();
		}
		else if (isBound("inpToggle"))
		{
			toggleHoldingItem();
		}
	}

	private static bool isBound(string _control)
	{
		CustomInputs.KeyBinding binding = CustomInputs.Instance.Bindings.Find(b => b.name == _control);
		return Event.current.keyCode == binding.primary || Event.current.keyCode == binding.secondary;
	}

	private void activateBlock()
	{
		GameManager gm = GameManager.Instance;
		Vector3i pos = new Vector3i(transform.position + transform.forward);
		switch (Block.list[gm.World.GetBlock(pos).type].Class)
		{
			case "Forge":
				gm.TELockServer(0, pos, GetComponent<EntityPlayer>().entityId);
				break;
			case "Campfire":
				gm.windowManager.OpenBag(false);
				gm.windowManager.Open(EnumNGUIWindow.Campfire.ToString(), false, false);
				break;
		}
	}

	private void toggleHoldingItem()
	{
		Inventory toolbelt = GetComponent<EntityPlayer>().inventory;
		ItemStack held = toolbelt.GetItem(toolbelt.holdingItemIdx);
		if (ItemClass.GetForId(held.itemValue.type) is ItemClassToggle toggle)
		{
			ItemValue itemValue = held.itemValue;
			toggle.Toggle(ref itemValue);
			toolbelt.SetItem(toolbelt.holdingItemIdx, itemValue, held.count);
		}
	}
}
