public enum EnumGameStats
{
	GameState,
	Last
}
