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

	/// <summary>The first object tagged _tag anywhere below _t, depth first, or null.</summary>
	public static Transform FindTagInChilds(Transform _t, string _tag)
	{
		foreach (Transform child in _t)
		{
			if (child.CompareTag(_tag))
			{
				return child;
			}
			Transform found = FindTagInChilds(child, _tag);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
