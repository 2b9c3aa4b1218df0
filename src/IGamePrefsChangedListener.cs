/// <summary>
/// GamePrefs.SetObject calls this after storing a pref's new value.
/// </summary>
public interface IGamePrefsChangedListener
{
	void OnGamePrefChanged(EnumGamePrefs _gamePrefEnum);
}
