using UnityEngine;

/// <summary>Moves the player from the input; the mouse and controller options are read from the prefs.</summary>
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
}
