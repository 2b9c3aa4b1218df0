/// <summary>
/// Joins a listed server (GameServerInfo) and sends bytes on numbered channels.
/// </summary>
public interface INetworkClient
{
	void InitCallbacks(bool _dedicated);

	void Connect(GameServerInfo _gsi);

	void Disconnect();

	void SendData(int _channel, byte[] _data);
}
