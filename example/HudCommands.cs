using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// What changes the local player's stats or gives buffs in the full game (food, hits, weather...)
/// is not here: `stat NAME VALUE` sets a stat (Health, Stamina, Food, Water, Wellness...), `buff ID`
/// gives the buff of Data/Config/buffs.xml; then a frame.
/// </summary>
public static class HudCommands
{
	public static void Run(string[] w)
	{
		EntityPlayer player = GameManager.Instance.World?.GetLocalPlayer();
		if (player == null)
		{
			Console.WriteLine("no game in progress");
			return;
		}
		if (w.Length < 2)
		{
			Console.WriteLine("usage: stat NAME VALUE / buff ID");
			return;
		}
		if (w[0] == "buff")
		{
			Buff buff = BuffManager.Create(w[1], player.Stats);
			if (buff == null)
			{
				Console.WriteLine("no buff " + w[1]);
				return;
			}
			player.Stats.AddBuff(buff);
		}
		else if (w.Length < 3 || (w[1] != "Health" && typeof(EntityStats).GetField(w[1]) == null))
		{
			Console.WriteLine("usage: stat NAME VALUE (NAME: Health, Stamina, Food, Water, Wellness, Gassiness, Sickness, SpeedModifier, CoreTemp)");
			return;
		}
		else if (w[1] == "Health")
		{
			player.Health = int.Parse(w[2], CultureInfo.InvariantCulture);
		}
		else
		{
			((Stat)typeof(EntityStats).GetField(w[1]).GetValue(player.Stats)).Value = float.Parse(w[2], CultureInfo.InvariantCulture);
		}
		EngineLoop.Frame();
	}
}
