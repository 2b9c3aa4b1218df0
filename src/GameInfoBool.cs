/// <summary>
/// Yes-or-no server values kept by name; a missing or unreadable one reads false.
/// </summary>
public enum GameInfoBool
{
	EACEnabled,
	IsPasswordProtected,
	IsDedicated,
	IsModded
}
