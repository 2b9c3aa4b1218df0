// NGUI stand-in: Localization reads Data/Config/Localization.txt (CSV: KEY, then one column a language) and keeps the chosen language in the player prefs.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Localization
{
	private static Dictionary<string, string[]> mDictionary;

	private static string[] mLanguages;

	private static int mLanguageIndex;

	public static string[] knownLanguages
	{
		get
		{
			Load();
			return mLanguages;
		}
	}

	public static string language
	{
		get
		{
			Load();
			return mLanguages[mLanguageIndex];
		}
		set
		{
			Load();
			int i = Array.IndexOf(mLanguages, value);
			if (i >= 0 && i != mLanguageIndex)
			{
				mLanguageIndex = i;
				PlayerPrefs.SetString("Language", value);
				foreach (Transform root in UnityEngine.Object.FindRoots())
				{
					root.gameObject.BroadcastMessage("OnLocalize", null, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	/// <summary>The key's text in the current language; the key itself if it has none.</summary>
	public static string Get(string key)
	{
		Load();
		return key != null && mDictionary.TryGetValue(key, out string[] vals) && mLanguageIndex < vals.Length && vals[mLanguageIndex] != "" ? vals[mLanguageIndex] : key;
	}

	public static bool Exists(string key)
	{
		Load();
		return mDictionary.ContainsKey(key);
	}

	private static void Load()
	{
		if (mDictionary != null)
		{
			return;
		}
		mDictionary = new Dictionary<string, string[]>();
		// This stub reads only this file, once on first use, and File.ReadAllLines throws if the
		// file is missing. NGUI instead loads its Localization text asset through Resources.
		string[] lines = File.ReadAllLines(Path.Combine(Application.dataPath, "Data", "Config", "Localization.txt"));
		string[] header = ReadCsvLine(lines[0]);
		mLanguages = new string[header.Length - 1];
		Array.Copy(header, 1, mLanguages, 0, mLanguages.Length);
		for (int i = 1; i < lines.Length; i++)
		{
			string[] cells = ReadCsvLine(lines[i]);
			if (cells.Length > 1)
			{
				string[] vals = new string[cells.Length - 1];
				Array.Copy(cells, 1, vals, 0, vals.Length);
				mDictionary[cells[0]] = vals;
			}
		}
		mLanguageIndex = Math.Max(0, Array.IndexOf(mLanguages, PlayerPrefs.GetString("Language", mLanguages[0])));
	}

	/// <summary>One CSV line: cells split at commas, a quoted cell may hold commas and doubled quotes.</summary>
	private static string[] ReadCsvLine(string line)
	{
		List<string> cells = new List<string>();
		System.Text.StringBuilder cell = new System.Text.StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"')
			{
				cell.Append('"');
				i++;
			}
			else if (c == '"')
			{
				quoted = !quoted;
			}
			else if (c == ',' && !quoted)
			{
				cells.Add(cell.ToString());
				cell.Clear();
			}
			else
			{
				cell.Append(c);
			}
		}
		cells.Add(cell.ToString());
		return cells.ToArray();
	}
}
