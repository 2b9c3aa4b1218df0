/*
 * Values sit in arrays indexed by the pref's enum number and sized by EnumGamePrefs.Last, so each
 * pref before Last has a slot. A pref's default fixes its type: Load and SetObject convert
 * incoming values to that type, and the typed getters convert them back out. The defaults are
 * static, while the values and the persistence flags belong to the one instance that Instance
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's settings by EnumGamePrefs: each has a type and a default; Set tells the change
/// listeners; Save writes the persistent ones to GamePrefs.txt in the player's folder, and Load
/// (at the start) reads them back.
/// </summary>
public class GamePrefs
{
	/// <summary>
	/// Filled by the static constructor; a pref that is never given a default stays null here.
	/// </summary>
	private static readonly object[] defaults = new object[(int)EnumGamePrefs.Last];

	/// <summary>
	/// Static, so listeners are kept apart from the instance; each one is called on every
	/// SetObject, in the order it was added.
	/// </summary>
	private static readonly List<IGamePrefsChangedListener> listeners = new List<IGamePrefsChangedListener>();

	private static GamePrefs instance;

	private readonly object[] values = new object[(int)EnumGamePrefs.Last];

	/// <summary>
	/// Marks which prefs Save writes; every pref but GameMode starts as true.
	/// </summary>
	private readonly bool[] persistent = new bool[(int)EnumGamePrefs.Last];

	/// <summary>
	/// Runs before any static member is used, so the defaults exist before the instance copies
	/// them.
	/// </summary>
	static GamePrefs()
	{
		Default(EnumGamePrefs.ConnectToServerIP, "");
		Default(EnumGamePrefs.ConnectToServerPort, 25000);
		Default(EnumGamePrefs.GameMode, "GameModeSurvival");
		Default(EnumGamePrefs.ServerPassword, "");
		Default(EnumGamePrefs.ServerPort, 25000);
		Default(EnumGamePrefs.WorldGenSeed, "12345");
		Default(EnumGamePrefs.OptionsOverallAudioVolumeLevel, 1f);
		Default(EnumGamePrefs.OptionsAmbientVolumeLevel, 1f);
		Default(EnumGamePrefs.OptionsMusicVolumeLevel, 0.6f);
		Default(EnumGamePrefs.OptionsMicVolumeLevel, 0.75f);
		Default(EnumGamePrefs.OptionsVoiceVolumeLevel, 0.75f);
		Default(EnumGamePrefs.OptionsVoiceChatEnabled, true);
		Default(EnumGamePrefs.OptionsInvertMouse, false);
		Default(EnumGamePrefs.OptionsAllowController, true);
		Default(EnumGamePrefs.OptionsMouseSensitivity, 0.5f);
		Default(EnumGamePrefs.OptionsViewDistance, 6);
		Default(EnumGamePrefs.OptionsFieldOfView, 65);
		Default(EnumGamePrefs.OptionsLODDistance, 0.5f);
		Default(EnumGamePrefs.OptionsBackgroundGlobalOpacity, 1f);
		Default(EnumGamePrefs.OptionsForegroundGlobalOpacity, 1f);
		Default(EnumGamePrefs.OptionsAA, 1);
		Default(EnumGamePrefs.OptionsShadowDistance, 2);
		Default(EnumGamePrefs.OptionsTextureQuality, 1);
		Default(EnumGamePrefs.OptionsReflectionQuality, 1);
		Default(EnumGamePrefs.OptionsTreeQuality, 2);
		Default(EnumGamePrefs.OptionsGrassDistance, 1);
		Default(EnumGamePrefs.OptionsMotionBlur, 1);
		Default(EnumGamePrefs.OptionsTonemapping, 0);
		Default(EnumGamePrefs.OptionsGraphicsQuality, 2);
		Default(EnumGamePrefs.OptionsWaterQuality, 1);
		Default(EnumGamePrefs.OptionsBloom, true);
		Default(EnumGamePrefs.OptionsDOF, false);
		Default(EnumGamePrefs.OptionsReflectedShadows, false);
		Default(EnumGamePrefs.OptionsSunShafts, true);
		Default(EnumGamePrefs.OptionsHudSize, 1);
		Default(EnumGamePrefs.OptionsHudOpacity, 1f);
		Default(EnumGamePrefs.OptionsShowCrosshair, true);
		Default(EnumGamePrefs.OptionsShowCompass, true);
		Default(EnumGamePrefs.OptionsDeferredLighting, true);
		Default(EnumGamePrefs.OptionsSSAO, false);
		Default(EnumGamePrefs.OptionsObjectBlur, true);
		Default(EnumGamePrefs.OptionsVsync, 1);
		Default(EnumGamePrefs.CraftTimer, 1);
	}

	private static void Default(EnumGamePrefs _pref, object _value)
	{
		defaults[(int)_pref] = _value;
	}

	/// <summary>
	/// Private, so the only instance is the one Instance makes.
	/// </summary>
	private GamePrefs()
	{
		Array.Copy(defaults, values, values.Length);
		for (int i = 0; i < persistent.Length; i++)
		{
			// GameMode is the only pref that Save skips by default; SetPersistent can change that.
			persistent[i] = (EnumGamePrefs)i != EnumGamePrefs.GameMode;
		}
	}

	public static GamePrefs Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GamePrefs();
				// Load runs before the instance is returned, so the very first read already sees
				// the file's values.
				instance.Load();
			}
			return instance;
		}
	}

	/// <summary>
	/// The file is plain text, with one Name=value line per persistent pref.
	/// </summary>
	private static string FilePath => Path.Combine(Application.persistentDataPath, "GamePrefs.txt");

	/// <summary>Sets every pref to its default, then to what the prefs file holds.</summary>
	public void Load()
	{
		// Resetting first means a pref that is missing from the file ends at its default, not at
		// an earlier value.
		Array.Copy(defaults, values, values.Length);
		if (!File.Exists(FilePath))
		{
			return;
		}
		foreach (string line in File.ReadAllLines(FilePath))
		{
			// Splitting at the first '=' lets a value hold '=': the line ServerPassword=a=b stores
			// a=b.
			int i = line.IndexOf('=');
			// Skipped lines are those with no name (i is 0), no '=' (i is -1), an unknown name, or
			// the Last marker.
			if (i > 0 && Enum.TryParse(line.Substring(0, i), out EnumGamePrefs pref) && pref != EnumGamePrefs.Last)
			{
				// The invariant culture means a dot is always the decimal mark:
				// OptionsMusicVolumeLevel=0.6 becomes the float 0.6. Text that does not convert
				// makes Convert.ChangeType throw, which ends the load at that line.
				values[(int)pref] = Convert.ChangeType(line.Substring(i + 1), defaults[(int)pref].GetType(), CultureInfo.InvariantCulture);
			}
		}
	}

	public void Save()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		List<string> lines = new List<string>();
		for (int i = 0; i < values.Length; i++)
		{
			if (persistent[i])
			{
				// Writing with the invariant culture lets Load read the file back on any locale;
				// for example OptionsVsync=1 or OptionsBloom=True.
				lines.Add((EnumGamePrefs)i + "=" + Convert.ToString(values[i], CultureInfo.InvariantCulture));
			}
		}
		// Overwrites the whole file, so a pref made non-persistent disappears from it.
		File.WriteAllLines(FilePath, lines);
	}

	/// <summary>
	/// Reads the static table, so it never creates the instance.
	/// </summary>
	public static object GetDefault(EnumGamePrefs _pref)
	{
		return defaults[(int)_pref];
	}

	/// <summary>
	/// Goes through Instance, so the first get creates and loads the prefs.
	/// </summary>
	public static object GetObject(EnumGamePrefs _pref)
	{
		return Instance.values[(int)_pref];
	}

	public static string GetString(EnumGamePrefs _pref)
	{
		return Convert.ToString(GetObject(_pref), CultureInfo.InvariantCulture);
	}

	public static int GetInt(EnumGamePrefs _pref)
	{
		// A float pref read as an int is rounded to even: 0.5 gives 0 and 1.5 gives 2.
		return Convert.ToInt32(GetObject(_pref), CultureInfo.InvariantCulture);
	}

	public static float GetFloat(EnumGamePrefs _pref)
	{
		return Convert.ToSingle(GetObject(_pref), CultureInfo.InvariantCulture);
	}

	public static bool GetBool(EnumGamePrefs _pref)
	{
		// A string pref must read True or False, in any case; an int pref reads true when it is
		// not zero.
		return Convert.ToBoolean(GetObject(_pref), CultureInfo.InvariantCulture);
	}

	public static void Set(EnumGamePrefs _pref, string _value)
	{
		SetObject(_pref, _value);
	}

	public static void Set(EnumGamePrefs _pref, int _value)
	{
		SetObject(_pref, _value);
	}

	public static void Set(EnumGamePrefs _pref, float _value)
	{
		SetObject(_pref, _value);
	}

	public static void Set(EnumGamePrefs _pref, bool _value)
	{
		SetObject(_pref, _value);
	}

	/// <summary>Stores the value as the pref's own type and tells the listeners.</summary>
	public static void SetObject(EnumGamePrefs _pref, object _value)
	{
		// The value takes the type of the default, so Set(OptionsHudSize, 1.6f) stores the int 2.
		// Listeners are told after the value is stored, and they are told even when the value did
		// not change.
		Instance.values[(int)_pref] = Convert.ChangeType(_value, defaults[(int)_pref].GetType(), CultureInfo.InvariantCulture);
		// Walks a copy of the list, so a listener may add or remove listeners while it is being
		// told.
		foreach (IGamePrefsChangedListener listener in listeners.ToArray())
		{
			listener.OnGamePrefChanged(_pref);
		}
	}

	/// <summary>Whether Save writes the pref to the prefs file.</summary>
	public static void SetPersistent(EnumGamePrefs _pref, bool _persistent)
	{
		// Affects only Save; Load still reads any line the file has for this pref.
		Instance.persistent[(int)_pref] = _persistent;
	}

	/// <summary>
	/// A listener added twice is told twice, and each Remove takes out one entry.
	/// </summary>
	public static void AddChangeListener(IGamePrefsChangedListener _listener)
	{
		listeners.Add(_listener);
	}

	public static void RemoveChangeListener(IGamePrefsChangedListener _listener)
	{
		listeners.Remove(_listener);
	}
}
