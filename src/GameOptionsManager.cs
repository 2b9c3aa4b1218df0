/*
 * Each reset walks a span of EnumGamePrefs in their declared order, so a group is whatever lies
 * between its first and last pref. The preset tables match by column: row r, column i is the value
 * for presetPrefs[i] at quality r.
 */
using UnityEngine;

/// <summary>
/// The options as groups of prefs: resets a group to its defaults, applies the prefs to the engine,
/// and sets the prefs of a graphics quality preset.
/// </summary>
public static class GameOptionsManager
{
	public enum ResetType
	{
		Audio,
		Controls,
		Graphics
	}

	/// <summary>The presets low, medium, high and highest; quality 4 is custom and sets nothing.</summary>
	private static readonly EnumGamePrefs[] presetPrefs =
	{
		EnumGamePrefs.OptionsAA, EnumGamePrefs.OptionsShadowDistance, EnumGamePrefs.OptionsTextureQuality, EnumGamePrefs.OptionsReflectionQuality,
		EnumGamePrefs.OptionsTreeQuality, EnumGamePrefs.OptionsGrassDistance, EnumGamePrefs.OptionsMotionBlur, EnumGamePrefs.OptionsWaterQuality,
		EnumGamePrefs.OptionsBloom, EnumGamePrefs.OptionsSunShafts, EnumGamePrefs.OptionsSSAO, EnumGamePrefs.OptionsLODDistance
	};

	/// <summary>
	/// Both tables must keep the same order and the same length of 12. For example, row 1, column
	/// 11 sets OptionsLODDistance to 0.5.
	/// </summary>
	private static readonly object[][] presets =
	{
		new object[] { 0, 1, 2, 0, 0, 0, 0, 0, false, false, false, 0.25f },
		new object[] { 1, 1, 1, 1, 1, 1, 1, 0, true, false, false, 0.5f },
		new object[] { 1, 2, 1, 1, 2, 1, 1, 1, true, true, false, 0.5f },
		new object[] { 1, 4, 0, 3, 3, 3, 3, 1, true, true, true, 1f }
	};

	public static bool ResetGameOptions(ResetType _type)
	{
		// Graphics is the fallback of both conditions, so any type other than Audio or Controls
		// resets the graphics span.
		EnumGamePrefs first = _type == ResetType.Audio ? EnumGamePrefs.OptionsOverallAudioVolumeLevel : _type == ResetType.Controls ? EnumGamePrefs.OptionsInvertMouse : EnumGamePrefs.OptionsViewDistance;
		EnumGamePrefs last = _type == ResetType.Audio ? EnumGamePrefs.OptionsVoiceChatEnabled : _type == ResetType.Controls ? EnumGamePrefs.OptionsMouseSensitivity : EnumGamePrefs.OptionsVsync;
		// Moving a pref within EnumGamePrefs changes which group it is reset with.
		for (EnumGamePrefs pref = first; pref <= last; pref++)
		{
			GamePrefs.SetObject(pref, GamePrefs.GetDefault(pref));
		}
		return true;
	}

	public static void ApplyAllOptions()
	{
		// Only the top is capped: a stored 1.5 plays as 1.
		AudioListener.volume = Mathf.Min(GamePrefs.GetFloat(EnumGamePrefs.OptionsOverallAudioVolumeLevel), 1f);
		QualitySettings.vSyncCount = GamePrefs.GetInt(EnumGamePrefs.OptionsVsync);
		PlayerMoveController.UpdateControlsOptions();
	}

	public static void SetGraphicsQuality()
	{
		int quality = GamePrefs.GetInt(EnumGamePrefs.OptionsGraphicsQuality);
		// For example, quality 2 copies row 2, setting OptionsShadowDistance to 2 and OptionsSSAO
		// to false.
		if (quality < presets.Length)
		{
			for (int i = 0; i < presetPrefs.Length; i++)
			{
				// SetObject converts each value to the pref's default type and tells the listeners
				// once per pref, so a preset sends 12 change events.
				GamePrefs.SetObject(presetPrefs[i], presets[quality][i]);
			}
		}
	}
}
