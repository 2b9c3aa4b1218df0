// Service stand-in for Steam: the server list's callback types and the lists a server is found in.
public delegate void GameServerFoundCallback(GameServerInfo _gameServerInfo, ServerListSource _source);

public delegate void GameServerDetailsCallback(GameServerInfo _gameServerInfo, bool _success);

public enum ServerListSource
{
	Internet,
	LAN,
	Friends,
	Favorites,
	History
}
