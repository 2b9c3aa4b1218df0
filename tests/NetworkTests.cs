using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class NetworkTests : EngineTest
{
	private static int BindServer(int port)
	{
		ConnectionConfig config = new ConnectionConfig();
		for (int i = 0; i < 3; i++)
		{
			config.AddChannel(QosType.ReliableSequenced);
		}
		return NetworkTransport.AddHost(new HostTopology(config, 4), port);
	}

	private static GameServerInfo Server(string ip, int port)
	{
		GameServerInfo gsi = new GameServerInfo();
		gsi.SetValue(GameInfoString.IP, ip);
		gsi.SetValue(GameInfoInt.Port, port);
		return gsi;
	}

	private static NetworkEventType ServerReceive(int host, out int conn, out int channel, out byte[] data)
	{
		byte[] buf = new byte[64];
		NetworkEventType t = NetworkTransport.ReceiveFromHost(host, out conn, out channel, buf, buf.Length, out int size, out byte error);
		data = buf.Take(size).ToArray();
		return t;
	}

	[Fact]
	public void ClientConnectsSendsPasswordAndHandsServerPackagesToConnectionManager()
	{
		int server = BindServer(27003);
		ConnectionManager cm = ConnectionManager.Instance;
		cm.Connect(Server("127.0.0.1", 27000));
		EngineLoop.Frame();

		Assert.Equal("Connected", cm.State);
		Assert.Equal(new[] { 0, 1 }, cm.ConnectionsToServer.Cast<NetConnectionRPC>().Select(c => c.Channel));
		Assert.Equal(NetworkEventType.ConnectEvent, ServerReceive(server, out int conn, out _, out _));
		Assert.Equal(NetworkEventType.DataEvent, ServerReceive(server, out _, out int channel, out byte[] auth));
		Assert.Equal(2, channel);
		Assert.Equal(new byte[] { 0 }, auth);
		Assert.Equal(NetworkEventType.Nothing, ServerReceive(server, out _, out _, out _));

		NetworkTransport.Send(server, conn, 0, Encoding.UTF8.GetBytes("a"), 1, out byte error);
		NetworkTransport.Send(server, conn, 1, Encoding.UTF8.GetBytes("bc"), 2, out error);
		NetworkTransport.Send(server, conn, 2, new byte[] { 0 }, 1, out error);
		EngineLoop.Frame();
		Assert.Equal(new[] { "0:a", "1:bc" }, cm.Received.Select(r => r.channel + ":" + Encoding.UTF8.GetString(r.data)));
		Assert.Equal("InvalidPassword", cm.State);

		NetworkTransport.Disconnect(server, conn, out error);
		EngineLoop.Frame();
		Assert.Equal("Disconnected: Ok", cm.State);
		Assert.False(Steam.Network.IsClient);
		Assert.Equal(-1, NetworkCommonUNET.UdpSocket);
	}

	[Fact]
	public void ConnectWhereNothingListensReportsFailureAndCloses()
	{
		ConnectionManager cm = ConnectionManager.Instance;
		cm.Connect(Server("localhost", 27100));
		EngineLoop.Frame();
		Assert.Equal("Failed: Timeout", cm.State);
		Assert.Null(cm.ConnectionsToServer);
		Assert.Equal(-1, NetworkCommonUNET.UdpSocket);
	}
}
