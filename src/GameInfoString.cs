/// <summary>
/// Text server values kept by name; IP with Port tells servers apart.
/// </summary>
public enum GameInfoString
{
	IP,
	GameHost,
	LevelName,
	ServerDescription,
	ServerWebsiteURL,
	GameName,
	GameMode,
	CountryCode
}
