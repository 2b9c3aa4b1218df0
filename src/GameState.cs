/// <summary>
/// Kept in GameStats as an int; its starting value, zero, is Menu.
/// </summary>
public enum GameState
{
	Menu,
	GameStarted
}
