using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One game server as the server list reports it: its values by name, the lists it was found in,
/// and the player's own marks (favourite, last played, password).
/// </summary>
public class GameServerInfo
{
	private readonly Dictionary<string, string> values = new Dictionary<string, string>();

	private readonly HashSet<ServerListSource> sources = new HashSet<ServerListSource>();

	private string password = string.Empty;

	public bool IsFavorite { get; set; }

	/// <summary>When the player last played there, in seconds since 1970; 0 if never.</summary>
	public int LastPlayedLinux { get; set; }

	/// <summary>The server did not answer the list, so only its address and name are known.</summary>
	public bool IsNoResponse { get; set; }

	public bool IsDedicatedStock => GetValue(GameInfoBool.IsDedicated) && !GetValue(GameInfoBool.IsModded);

	public bool IsDedicatedModded => GetValue(GameInfoBool.IsDedicated) && GetValue(GameInfoBool.IsModded);

	public bool IsPeerToPeer => !IsNoResponse && !GetValue(GameInfoBool.IsDedicated);

	public bool IsFriends => sources.Contains(ServerListSource.Friends);

	public bool IsFavoriteHistory => IsFavorite || sources.Contains(ServerListSource.History);

	public bool IsLAN => sources.Contains(ServerListSource.LAN);

	public string GetValue(GameInfoString _key)
	{
		return values.TryGetValue(_key.ToString(), out string v) ? v : string.Empty;
	}

	public int GetValue(GameInfoInt _key)
	{
		return values.TryGetValue(_key.ToString(), out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : 0;
	}

	public bool GetValue(GameInfoBool _key)
	{
		return values.TryGetValue(_key.ToString(), out string v) && bool.TryParse(v, out bool b) && b;
	}

	public void SetValue(GameInfoString _key, string _value)
	{
		values[_key.ToString()] = _value;
	}

	public void SetValue(GameInfoInt _key, int _value)
	{
		values[_key.ToString()] = _value.ToString(CultureInfo.InvariantCulture);
	}

	public void SetValue(GameInfoBool _key, bool _value)
	{
		values[_key.ToString()] = _value.ToString();
	}

	/// <summary>Sets a value by its name, as a server reports its rules.</summary>
	public void SetValue(string _key, string _value)
	{
		values[_key] = _value;
	}

	/// <summary>
	/// Takes in the same server found again in another list: its values unless it did not answer,
	/// the list it came from, and the player's marks.
	/// </summary>
	public void Merge(GameServerInfo _other, ServerListSource _source)
	{
		foreach (KeyValuePair<string, string> kv in _other.values)
		{
			if (!_other.IsNoResponse || !values.ContainsKey(kv.Key))
			{
				values[kv.Key] = kv.Value;
			}
		}
		IsNoResponse &= _other.IsNoResponse;
		sources.UnionWith(_other.sources);
		sources.Add(_source);
		IsFavorite |= _other.IsFavorite || _source == ServerListSource.Favorites;
		LastPlayedLinux = Math.Max(LastPlayedLinux, _other.LastPlayedLinux);
	}

	/// <summary>Every value by name, for the details panel.</summary>
	public Dictionary<string, string> GetDisplayValues()
	{
		return new Dictionary<string, string>(values);
	}

	public string GetPassword()
	{
		return password;
	}

	public void SavePassword(string _password)
	{
		password = _password ?? string.Empty;
	}

	/// <summary>A server is known by its address: IP and port.</summary>
	public override int GetHashCode()
	{
		return (GetValue(GameInfoString.IP) + ":" + GetValue(GameInfoInt.Port)).GetHashCode();
	}

	public override bool Equals(object _obj)
	{
		return _obj is GameServerInfo other && other.GetValue(GameInfoString.IP) == GetValue(GameInfoString.IP) && other.GetValue(GameInfoInt.Port) == GetValue(GameInfoInt.Port);
	}
}
