/// <summary>
/// Whole-number server values kept by name; a missing or unreadable one reads 0.
/// </summary>
public enum GameInfoInt
{
	Port,
	ZombiesRun,
	GameDifficulty,
	EnemyDifficulty,
	CurrentPlayers,
	MaxPlayers,
	Ping
}
