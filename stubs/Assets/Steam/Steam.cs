// Service stand-in for Steam: the per-frame update, the network layer and the server list, all in-process.
using System;
using UnityEngine;

public class Steam : SingletonMonoBehaviour<Steam>
{
	/// <summary>Raised once a frame, for the network layer to pump its transport.</summary>
	public event Action UpdateEv;

	protected void Update()
	{
		UpdateEv?.Invoke();
	}

	public static class Network
	{
		/// <summary>Starts this program's own server with the given password.</summary>
		public static NetworkConnectionError StartServers(string _password)
		{
			return NetworkConnectionError.NoError;
		}
	}
}
