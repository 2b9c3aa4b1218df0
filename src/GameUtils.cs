using UnityEngine;

public static class GameUtils
{
	/// <summary>World time counts 1000 a game hour, 24000 a day; day 1 starts at 0.</summary>
	public static int WorldTimeToDays(ulong _worldTime)
	{
		return (int)(_worldTime / 24000UL) + 1;
	}

	public static int WorldTimeToHours(ulong _worldTime)
	{
		return (int)(_worldTime / 1000UL % 24UL);
	}

	public static int WorldTimeToMinutes(ulong _worldTime)
	{
		return (int)(_worldTime % 1000UL * 60UL / 1000UL);
	}
}
