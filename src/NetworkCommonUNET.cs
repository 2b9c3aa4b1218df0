/*
 * Holds the static UNET setup shared by the client and server. InitNetwork configures the
 * transport and adds one ReliableSequenced channel for each EUnetChannels entry before COUNT. It
 * also opens the host socket, recording the channel ids in Channels and the socket in UdpSocket.
 * ShutdownNetwork removes the socket and shuts the transport down. GetChannelById and GetChannelId
 * translate between enum positions and transport ids, so both rely on InitNetwork having filled
 * Channels.
 */
using UnityEngine.Networking;

public class NetworkCommonUNET
{
	/// <summary>
	/// Indexed by EUnetChannels value, with 3 entries.
	/// </summary>
	public static int[] Channels = new int[(int)NetworkCommonUNET.EUnetChannels.COUNT];

	/// <summary>
	/// A value of -1 means no host socket is open.
	/// </summary>
	private static int udpSocket = -1;

	public static int UdpSocket
	{
		get
		{
			return NetworkCommonUNET.udpSocket;
		}
		private set
		{
			NetworkCommonUNET.udpSocket = value;
		}
	}
	
	public static bool InitNetwork(bool _asServer)
	{
		GlobalConfig globalConfig = new GlobalConfig();
		globalConfig.ThreadAwakeTimeout = 1u;
		globalConfig.ReactorMaximumReceivedMessages = 32768;
		globalConfig.ReactorMaximumSentMessages = 32768;
		NetworkTransport.Init(globalConfig);
		ConnectionConfig connectionConfig = new ConnectionConfig();
		connectionConfig.DisconnectTimeout = 4000u;
		connectionConfig.MaxConnectionAttempt = 5;
		connectionConfig.MinUpdateTimeout = 5u;
		connectionConfig.PacketSize = 1380;
		for (int i = 0; i < NetworkCommonUNET.Channels.Length; i++)
		{
			NetworkCommonUNET.Channels[i] = connectionConfig.AddChannel(QosType.ReliableSequenced);
		}
		// A server allows 128 connections and a client allows 1.
		HostTopology topology = new HostTopology(connectionConfig, (!_asServer) ? 1 : 128);
		if (_asServer)
		{
			// The server listens on ServerPort plus 3, which is the port that clients target.
			NetworkCommonUNET.UdpSocket = NetworkTransport.AddHost(topology, GamePrefs.GetInt(EnumGamePrefs.ServerPort) + 3);
		}
		else
		{
			NetworkCommonUNET.UdpSocket = NetworkTransport.AddHost(topology);
		}
		return true;
	}
	
	public static void ShutdownNetwork()
	{
		if (NetworkCommonUNET.UdpSocket >= 0)
		{
			NetworkTransport.RemoveHost(NetworkCommonUNET.UdpSocket);
			NetworkCommonUNET.UdpSocket = -1;
		}
		NetworkTransport.Shutdown();
	}
	
	public static NetworkError GetNetError(byte _error)
	{
		return (NetworkError)_error;
	}
	
	public static NetworkCommonUNET.EUnetChannels GetChannelById(int _channelId)
	{
		for (int i = 0; i < (int)NetworkCommonUNET.EUnetChannels.COUNT; i++)
		{
			if (NetworkCommonUNET.Channels[i] == _channelId)
			{
				return (NetworkCommonUNET.EUnetChannels)i;
			}
		}
		// COUNT is returned when no channel matches the id.
		return NetworkCommonUNET.EUnetChannels.COUNT;
	}
	
	public static int GetChannelId(NetworkCommonUNET.EUnetChannels _channel)
	{
		return NetworkCommonUNET.Channels[(int)_channel];
	}

	public enum EUnetChannels : byte
	{
		NETPACKAGE_CHANNEL0,

		NETPACKAGE_CHANNEL1,

		AUTHENTICATION,

		COUNT
	}
}
