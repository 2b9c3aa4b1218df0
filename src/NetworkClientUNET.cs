/*
 * Runs the client end of a Unity NetworkTransport connection. Connect opens the shared host socket
 * in NetworkCommonUNET and starts a connection. UpdateNetwork, hooked to an update event in the
 * constructor, then drains receive events from that socket. On the connect event it registers two
 * connection objects and sends the password on the authentication channel. Data on the two package
 * channels is handed on from one reused buffer, and authentication replies flag a rejected
 * password. A disconnect event, or a call to Disconnect, closes the connection and shuts the
 * shared transport down.
 */
using System.Text;
using UnityEngine.Networking;

public class NetworkClientUNET : INetworkClient
{
	/// <summary>
	/// Passed as the buffer length on every receive call.
	/// </summary>
	private const int ReceiveBufferSize = 32768;
	
	/// <summary>
	/// Set only by the connect event. It decides whether Connect just resends the password and
	/// whether a disconnect event counts as a closed connection or a failed attempt.
	/// </summary>
	private bool isConnected;
	
	private string password;
	
	/// <summary>
	/// A value of -1 means there is no connection, and UpdateNetwork and Disconnect skip transport
	/// calls while it is negative.
	/// </summary>
	private int connectionId = -1;

	/// <summary>
	/// Every receive overwrites this buffer, so HandleData must use its contents before the next
	/// receive.
	/// </summary>
	private byte[] receiveBuffer = new byte[ReceiveBufferSize];
	
	public NetworkClientUNET()
	{
		SingletonMonoBehaviour<Steam>.Instance.UpdateEv += UpdateNetwork;
	}
	
	public void InitCallbacks(bool _dedicated)
	{
	}
	
	public void Connect(GameServerInfo _gsi)
	{
		string ip = _gsi.GetValue(GameInfoString.IP);
		int port = _gsi.GetValue(GameInfoInt.Port);
		// The password is stored before the IP check so that SendPassword can use it later.
		this.password = _gsi.GetPassword();
		if (string.IsNullOrEmpty(ip))
		{
			Log.Out("NET: Skipping UNET connection attempt, no IP given");
			return;
		}
		Log.Out(new StringBuilder().Append("NET: UNET trying to connect to: ").Append(ip).Append(":").Append(port).ToString());
		if (!this.isConnected)
		{
			NetworkCommonUNET.InitNetwork(false);
			byte errorByte;
			// The client connects to the game port plus 3, matching the server's host port in
			// InitNetwork. For example, port 26900 becomes 26903.
			this.connectionId = NetworkTransport.Connect(NetworkCommonUNET.UdpSocket, ip, port + 3, 0, out errorByte);
			NetworkError error = NetworkCommonUNET.GetNetError(errorByte);
			if (error != NetworkError.Ok)
			{
				Log.Error("NET: UNET: Could not connect to server: {0}", new object[]
				{
					error.ToString()
				});
				// The id is cleared first so that Disconnect skips closing it and only shuts the
				// transport down.
				this.connectionId = -1;
				this.Disconnect();
				Steam.Network.ConnectionFailedEv(error.ToString());
			}
		}
		else
		{
			// When already connected, the client only resends the password on the existing
			// connection.
			this.SendPassword();
		}
	}
	
	public void Disconnect()
	{
		this.isConnected = false;
		if (this.connectionId >= 0)
		{
			byte errorByte;
			NetworkTransport.Disconnect(NetworkCommonUNET.UdpSocket, this.connectionId, out errorByte);
			NetworkError error = NetworkCommonUNET.GetNetError(errorByte);
			switch (error)
			{
			case NetworkError.Ok:
			// WrongConnection is treated like Ok, so it is not logged.
			case NetworkError.WrongConnection:
				break;
			default:
				Log.Error("NET: UNET: Could not disconnect from server: {0}", new object[]
				{
					error.ToString()
				});
				break;
			}
			this.connectionId = -1;
		}
		// This runs even when there was no connection, tearing down the shared socket.
		NetworkCommonUNET.ShutdownNetwork();
	}
	
	public void SendData(int _channel, byte[] _data)
	{
		byte errorByte;
		// _channel is an EUnetChannels position and is mapped through Channels to the transport's
		// channel id.
		NetworkTransport.Send(NetworkCommonUNET.UdpSocket, this.connectionId, NetworkCommonUNET.Channels[_channel], _data, _data.Length, out errorByte);
		NetworkError error = NetworkCommonUNET.GetNetError(errorByte);
		if (error != NetworkError.Ok)
		{
			Log.Error("NET: UNET: Could not send package to server ({0})", new object[]
			{
				error.ToString()
			});
		}
	}
	
	private void UpdateNetwork()
	{
		// Polling happens only while acting as a client with both a socket and a connection.
		if (!Steam.Network.IsClient)
		{
			return;
		}
		if (NetworkCommonUNET.UdpSocket < 0 || this.connectionId < 0)
		{
			return;
		}
		// The loop drains all queued events each update and stops when none remain. After a
		// disconnect it returns because the socket has just been shut down.
		for (;;)
		{
			int receivedConnectionId;
			int channel;
			int size;
			byte errorByte;
			NetworkEventType networkEventType = NetworkTransport.ReceiveFromHost(NetworkCommonUNET.UdpSocket, out receivedConnectionId, out channel, this.receiveBuffer, ReceiveBufferSize, out size, out errorByte);
			NetworkError error = NetworkCommonUNET.GetNetError(errorByte);
			if (networkEventType == NetworkEventType.Nothing)
			{
				break;
			}
			// The error is only logged, and the event is still handled below.
			if (error != NetworkError.Ok)
			{
				Log.Warning("NET: UNET: Error receiving data from server: event={0}, error={1}", new object[]
				{
					networkEventType.ToString(),
					error.ToString()
				});
			}
			switch (networkEventType)
			{
			case NetworkEventType.ConnectEvent:
				this.isConnected = true;
				this.OnConnectedToServer();
				// The password is sent right after the connection objects are registered.
				this.SendPassword();
				continue;
			case NetworkEventType.DataEvent:
				this.HandleData(channel, size, error);
				continue;
			case NetworkEventType.DisconnectEvent:
				if (this.isConnected)
				{
					Log.Out("NET: UNET: Connection closed ({0})", new object[]
					{
						error.ToString()
					});
					Steam.Network.DisconnectedFromServerEv(error.ToString());
				}
				else
				{
					Log.Out("NET: UNET: Connection failed: {0}", new object[]
					{
						error.ToString()
					});
					Steam.Network.ConnectionFailedEv(error.ToString());
				}
				this.Disconnect();
				return;
			case NetworkEventType.BroadcastEvent:
				Log.Out("NET: UNET: Broadcast ({0})", new object[]
				{
					error.ToString()
				});
				continue;
			}
			// Event types not handled by the switch are logged here, and the loop continues.
			Log.Error("Unexpected UNET event type {0} ({1})", new object[]
			{
				(byte)networkEventType,
				error.ToString()
			});
		}
	}
	
	private void HandleData(int channelId, int size, NetworkError error)
	{
		if (size == 0)
		{
			Log.Out("NET: UNET: Received package with zero size");
			return;
		}
		// An unmatched id maps to COUNT and lands in the default case.
		switch (NetworkCommonUNET.GetChannelById(channelId))
		{
		case NetworkCommonUNET.EUnetChannels.NETPACKAGE_CHANNEL0:
		case NetworkCommonUNET.EUnetChannels.NETPACKAGE_CHANNEL1:
			if (size > 0)
			{
				using (ProfilerUsingFactory.Profile("NetRecvCallb"))
				{
					SingletonMonoBehaviour<ConnectionManager>.Instance.Net_DataReceivedClient(channelId, this.receiveBuffer, size);
				}
			}
			break;
		case NetworkCommonUNET.EUnetChannels.AUTHENTICATION:
			// A first byte of 0 marks a rejected password, and any other value means it was
			// accepted.
			if (this.receiveBuffer[0] == 0)
			{
				Log.Out("NET: UNET: Received invalid password package");
				SingletonMonoBehaviour<ConnectionManager>.Instance.Net_InvalidPassword();
			}
			else
			{
				Log.Out("NET: UNET: Password accepted");
			}
			break;
		default:
			Log.Out("NET: UNET: Received package on an unknown channel");
			break;
		}
	}
	
	private void SendPassword()
	{
		byte[] passwordBytes;
		// A null or empty password is sent as one zero byte. For example, "abc" is sent as 3
		// bytes.
		if (!string.IsNullOrEmpty(this.password))
		{
			passwordBytes = new byte[Encoding.UTF8.GetByteCount(this.password)];
			Encoding.UTF8.GetBytes(this.password, 0, this.password.Length, passwordBytes, 0);
		}
		else
		{
			passwordBytes = new byte[1];
		}
		byte errorByte;
		NetworkTransport.Send(NetworkCommonUNET.UdpSocket, this.connectionId, NetworkCommonUNET.GetChannelId(NetworkCommonUNET.EUnetChannels.AUTHENTICATION), passwordBytes, passwordBytes.Length, out errorByte);
		NetworkError error = NetworkCommonUNET.GetNetError(errorByte);
		if (error != NetworkError.Ok)
		{
			Log.Error("NET: UNET: Could not send auth package to server ({0})", new object[]
			{
				error.ToString()
			});
		}
	}
	
	protected void OnConnectedToServer()
	{
		// One connection object is created for each package channel, at indices 0 and 1.
		INetConnection[] connections = new INetConnection[2];
		for (int i = 0; i < 2; i++)
		{
			connections[i] = new NetConnectionRPC(i, null, this);
		}
		SingletonMonoBehaviour<ConnectionManager>.Instance.SetConnectionToServer(connections);
	}
}
