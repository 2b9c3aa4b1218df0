// Engine stand-in: the result of starting or joining a server.
namespace UnityEngine
{
	public enum NetworkConnectionError
	{
		NoError = 0,
		CreateSocketOrThreadFailure = -2,
		AlreadyConnectedToAnotherServer = -1,
		ConnectionFailed = 15,
		InvalidPassword = 23
	}
}
