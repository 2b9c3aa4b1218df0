/// <summary>The running game's values by EnumGameStats (e.g. GameState), all zero at start.</summary>
public static class GameStats
{
	private static readonly int[] values = new int[(int)EnumGameStats.Last];

	public static int GetInt(EnumGameStats _stat)
	{
		return values[(int)_stat];
	}

	public static void Set(EnumGameStats _stat, int _value)
	{
		values[(int)_stat] = _value;
	}
}
