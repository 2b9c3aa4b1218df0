using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

/// <summary>The buffs of Data/Config/buffs.xml, by id; Create makes one for an entity's stats, its timers starting then.</summary>
public static class BuffManager
{
	private static readonly Dictionary<string, XElement> buffs = new Dictionary<string, XElement>();

	public static void Load()
	{
		foreach (XElement e in XElement.Load(Path.Combine(Application.dataPath, "Data", "Config", "buffs.xml")).Elements("buff"))
		{
			buffs[(string)e.Attribute("id")] = e;
		}
	}

	/// <summary>The buff with the id for the stats, or null if there is none.</summary>
	public static Buff Create(string _id, EntityStats _stats)
	{
		if (!buffs.TryGetValue(_id, out XElement e))
		{
			return null;
		}
		Buff buff = new Buff { Name = (string)e.Attribute("name"), Description = (string)e.Attribute("description"), Timer = ReadTimer(e) };
		foreach (XElement m in e.Elements("modifier"))
		{
			StatModifier mod = (StatModifier)Activator.CreateInstance(Type.GetType("StatModifier" + (string)m.Attribute("type")));
			mod.Stat = (Stat)typeof(EntityStats).GetField((string)m.Attribute("stat")).GetValue(_stats);
			mod.Value = (float)m.Attribute("value");
			mod.Timer = ReadTimer(m);
			if (mod is StatModifierValueOT ot)
			{
				ot.Frequency = (float)m.Attribute("frequency");
			}
			buff.StatModifiers.Add(mod);
		}
		return buff;
	}

	/// <summary>duration: seconds; scheduled: world ticks; neither: no timer.</summary>
	private static BuffTimer ReadTimer(XElement _e)
	{
		if (_e.Attribute("duration") != null)
		{
			return new BuffTimerDuration((float)_e.Attribute("duration"));
		}
		return _e.Attribute("scheduled") != null ? new BuffTimerScheduled((int)_e.Attribute("scheduled")) : BuffTimer.Null;
	}
}
