/// <summary>A connection on one data channel, sending through the network client.</summary>
public class NetConnectionRPC : INetConnection
{
	public readonly int Channel;

	private readonly object clientInfo;

	private readonly INetworkClient netClient;

	public NetConnectionRPC(int _channel, object _clientInfo, INetworkClient _netClient)
	{
		Channel = _channel;
		clientInfo = _clientInfo;
		netClient = _netClient;
	}
}
