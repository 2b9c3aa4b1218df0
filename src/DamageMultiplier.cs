/*
 * Maps group names to damage multipliers, read from properties and carried through binary streams.
 * The properties constructor keeps only keys of the form prefix plus "DamageBonus." plus group.
 * Get answers 1 for any group it lacks. Read replaces all entries using the layout Write produces:
 * a 16-bit count, then string and float pairs.
 */
using System.Collections.Generic;
using System.IO;

public class DamageMultiplier
{
	private const string KeyPrefix = "DamageBonus.";

	private Dictionary<string, float> multiplierDict = new Dictionary<string, float>();

	public DamageMultiplier()
	{
	}

	public DamageMultiplier(DynamicProperties _properties, string _prefix)
	{
		if (_prefix == null)
		{
			_prefix = string.Empty;
		}
		// A non-empty prefix gets one dot if it lacks one, e.g. "Item" matches key
		// "Item.DamageBonus.head" and yields group "head"; an empty or null prefix matches keys
		// starting "DamageBonus.".
		if (_prefix.Length > 0)
		{
			if (!_prefix.EndsWith("."))
			{
				_prefix += ".";
			}
		}
		_prefix += KeyPrefix;
		foreach (string key in _properties.Values.Keys)
		{
			if (!key.StartsWith(_prefix))
			{
				continue;
			}
			string group = key.Substring(_prefix.Length);
			float val = Utils.ParseFloat(_properties.Values[key]);
			Set(group, val);
		}
	}

	private void Set(string _group, float _val)
	{
		multiplierDict[_group] = _val;
	}

	public float Get(string _group)
	{
		if (_group == null || multiplierDict == null || !multiplierDict.ContainsKey(_group))
		{
			return 1f;
		}
		return multiplierDict[_group];
	}

	public void Read(BinaryReader _br)
	{
		multiplierDict.Clear();
		short count = _br.ReadInt16();
		for (int i = 0; i < count; i++)
		{
			string key = _br.ReadString();
			float value = _br.ReadSingle();
			// Add throws if a key repeats in the stream, whereas Set overwrites.
			multiplierDict.Add(key, value);
		}
	}

	public void Write(BinaryWriter _bw)
	{
		_bw.Write((short)multiplierDict.Count);
		foreach (string key in multiplierDict.Keys)
		{
			_bw.Write(key);
			_bw.Write(multiplierDict[key]);
		}
	}
}
