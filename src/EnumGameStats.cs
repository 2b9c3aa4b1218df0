/// <summary>
/// Last stays final, so its value, 2, counts the stats before it.
/// </summary>
public enum EnumGameStats
{
	GameState,
	CraftTimer,
	Last
}
