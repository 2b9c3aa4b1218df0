using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The client's link to a server: Connect starts the network client; the client's calls
/// (connections made, data received, invalid password, failure or disconnect) set State and are
/// logged.
/// </summary>
public class ConnectionManager : SingletonMonoBehaviour<ConnectionManager>
{
	public GameServerInfo LastGameServerInfo { get; set; }

	/// <summary>Idle, Connecting, Connected, InvalidPassword, Failed or Disconnected, with the reason after a colon.</summary>
	public string State { get; private set; } = "Idle";

	public INetConnection[] ConnectionsToServer { get; private set; }

	/// <summary>The packages received from the server, by channel, in order.</summary>
	public readonly List<(int channel, byte[] data)> Received = new List<(int, byte[])>();

	private INetworkClient client;

	private GameServerInfo server;

	protected void OnEnable()
	{
		Steam.Network.ConnectionFailedEv += OnConnectionFailed;
		Steam.Network.DisconnectedFromServerEv += OnDisconnectedFromServer;
	}

	protected void OnDisable()
	{
		Steam.Network.ConnectionFailedEv -= OnConnectionFailed;
		Steam.Network.DisconnectedFromServerEv -= OnDisconnectedFromServer;
	}

	/// <summary>Connects to the server; while connected to it already, only sends the password again.</summary>
	public void Connect(GameServerInfo _gsi)
	{
		if (ConnectionsToServer != null && !_gsi.Equals(server))
		{
			client.Disconnect();
			Closed("Disconnected");
		}
		LastGameServerInfo = server = _gsi;
		SetState(ConnectionsToServer == null ? "Connecting" : "Connected");
		Steam.Network.IsClient = true;
		if (client == null)
		{
			client = new NetworkClientUNET();
			client.InitCallbacks(false);
		}
		client.Connect(_gsi);
	}

	public void SetConnectionToServer(INetConnection[] _connections)
	{
		ConnectionsToServer = _connections;
		Received.Clear();
		SetState("Connected");
		LastGameServerInfo.LastPlayedLinux = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Steam.Masterserver.Client.AddFavorite(LastGameServerInfo, true);
	}

	public void Net_DataReceivedClient(int _channel, byte[] _data, int _size)
	{
		byte[] data = new byte[_size];
		System.Array.Copy(_data, data, _size);
		Received.Add((_channel, data));
		Log.Out("NET: received {0} bytes on channel {1}", new object[] { _size, _channel });
	}

	/// <summary>The server refused the password: the password window opens again with its wrong-password line, and a submit sends the new one.</summary>
	public void Net_InvalidPassword()
	{
		SetState("InvalidPassword");
		GameManager.Instance.windowManager.Open(EnumNGUIWindow.ServerPassword.ToString(), false, false);
		NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.ServerPassword).GetComponent<NGuiWdwServerPassword>().SetPasswordWindow(true, string.Empty, delegate(string _password)
		{
			server.SavePassword(_password);
			Connect(server);
		}, delegate { });
	}

	private void OnConnectionFailed(string _reason)
	{
		Closed("Failed: " + _reason);
	}

	private void OnDisconnectedFromServer(string _reason)
	{
		Closed("Disconnected: " + _reason);
	}

	private void Closed(string _state)
	{
		ConnectionsToServer = null;
		Steam.Network.IsClient = false;
		SetState(_state);
	}

	private void SetState(string _state)
	{
		State = _state;
		Log.Out("NET: connection " + _state);
	}
}
