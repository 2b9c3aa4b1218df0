/// <summary>
/// Byte values for channels: two package channels, authentication, and ping.
/// </summary>
public class NetworkCommonSteam
{
	public enum ESteamNetChannels : byte
	{
		NETPACKAGE_CHANNEL0 = 0,

		NETPACKAGE_CHANNEL1 = 1,

		AUTHENTICATION = 50,

		PING = 60
	}
}
