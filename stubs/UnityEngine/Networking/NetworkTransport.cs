// Engine stand-in: the low-level transport, in-process: hosts bind ports, connections join two hosts, events queue per host.
using System.Collections.Generic;
using System.Net;

namespace UnityEngine.Networking
{
	public static class NetworkTransport
	{
		private class Host
		{
			public int Id;
			public int Port;
			public HostTopology Topology;
			public int NextConnectionId = 1;
			public readonly Dictionary<int, (Host host, int connectionId)> Peers = new Dictionary<int, (Host, int)>();
			public readonly Queue<Event> Events = new Queue<Event>();
		}

		private struct Event
		{
			public NetworkEventType Type;
			public int ConnectionId;
			public int Channel;
			public byte[] Data;
			public NetworkError Error;
		}

		private static readonly List<Host> hosts = new List<Host>();
		private static int nextHostId;
		private static int nextPort = 50000;

		/// <summary>
		/// The body is empty, so the config is ignored and nothing needs Init first; in Unity the
		/// transport must be initialised before hosts are added.
		/// </summary>
		public static void Init(GlobalConfig config)
		{
		}

		public static int AddHost(HostTopology topology)
		{
			return AddHost(topology, 0);
		}

		/// <summary>Binds a host to a port (0 picks a free one); -1 when the port is taken.</summary>
		public static int AddHost(HostTopology topology, int port)
		{
			if (port == 0)
			{
				while (Find(nextPort) != null)
				{
					nextPort++;
				}
				port = nextPort++;
			}
			else if (Find(port) != null)
			{
				Debug.LogError("NetworkTransport: port " + port + " is in use");
				return -1;
			}
			Host h = new Host { Id = nextHostId++, Port = port, Topology = topology };
			hosts.Add(h);
			return h.Id;
		}

		/// <summary>Closes a host; its peers get a disconnect event.</summary>
		public static bool RemoveHost(int hostId)
		{
			Host h = hosts.Find(x => x.Id == hostId);
			if (h == null)
			{
				return false;
			}
			foreach ((Host peer, int peerConnection) in h.Peers.Values)
			{
				Drop(peer, peerConnection, NetworkError.Ok);
			}
			hosts.Remove(h);
			return true;
		}

		/// <summary>Closes every host.</summary>
		public static void Shutdown()
		{
			foreach (Host h in hosts.ToArray())
			{
				RemoveHost(h.Id);
			}
		}

		/// <summary>Clears the transport, for a fresh start in the same process.</summary>
		public static void Reset()
		{
			hosts.Clear();
			nextHostId = 0;
		}

		/// <summary>
		/// Starts a connection: to a host bound on this machine at the port, both sides get a connect
		/// event; where none listens, the caller gets a disconnect event (Timeout).
		/// </summary>
		public static int Connect(int hostId, string address, int port, int exeptionConnectionId, out byte error)
		{
			Host h = hosts.Find(x => x.Id == hostId);
			if (h == null)
			{
				error = (byte)NetworkError.WrongHost;
				return 0;
			}
			error = (byte)NetworkError.Ok;
			int id = h.NextConnectionId++;
			// Only hosts in this process are reached, through "localhost" or a loopback address,
			// and both connect events are queued at once; Unity's connect goes over the network
			// and its events arrive later.
			Host server = IsLocal(address) ? Find(port) : null;
			if (server == null || server.Peers.Count >= server.Topology.MaxDefaultConnections)
			{
				h.Events.Enqueue(new Event { Type = NetworkEventType.DisconnectEvent, ConnectionId = id, Error = NetworkError.Timeout });
				return id;
			}
			int serverId = server.NextConnectionId++;
			h.Peers[id] = (server, serverId);
			server.Peers[serverId] = (h, id);
			server.Events.Enqueue(new Event { Type = NetworkEventType.ConnectEvent, ConnectionId = serverId });
			h.Events.Enqueue(new Event { Type = NetworkEventType.ConnectEvent, ConnectionId = id });
			return id;
		}

		public static bool Disconnect(int hostId, int connectionId, out byte error)
		{
			Host h = hosts.Find(x => x.Id == hostId);
			if (h == null || !h.Peers.TryGetValue(connectionId, out (Host host, int connectionId) peer))
			{
				error = (byte)(h == null ? NetworkError.WrongHost : NetworkError.WrongConnection);
				return false;
			}
			h.Peers.Remove(connectionId);
			Drop(peer.host, peer.connectionId, NetworkError.Ok);
			error = (byte)NetworkError.Ok;
			return true;
		}

		/// <summary>Sends a message; it arrives at the peer as a data event on the same channel.</summary>
		public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error)
		{
			Host h = hosts.Find(x => x.Id == hostId);
			if (h == null || !h.Peers.TryGetValue(connectionId, out (Host host, int connectionId) peer))
			{
				error = (byte)(h == null ? NetworkError.WrongHost : NetworkError.WrongConnection);
				return false;
			}
			if (channelId < 0 || channelId >= h.Topology.DefaultConfig.Channels.Count)
			{
				error = (byte)NetworkError.WrongChannel;
				return false;
			}
			// The size is not checked against the channel's PacketSize here, unlike Unity, which
			// refuses a message too long for the channel with MessageToLong.
			byte[] data = new byte[size];
			System.Array.Copy(buffer, data, size);
			peer.host.Events.Enqueue(new Event { Type = NetworkEventType.DataEvent, ConnectionId = peer.connectionId, Channel = channelId, Data = data });
			error = (byte)NetworkError.Ok;
			return true;
		}

		/// <summary>Takes the next event of one host.</summary>
		public static NetworkEventType ReceiveFromHost(int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
		{
			return Take(hosts.Find(x => x.Id == hostId), out connectionId, out channelId, buffer, bufferSize, out receivedSize, out error);
		}

		private static NetworkEventType Take(Host h, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
		{
			connectionId = channelId = receivedSize = 0;
			error = (byte)NetworkError.Ok;
			if (h == null || h.Events.Count == 0)
			{
				return NetworkEventType.Nothing;
			}
			Event e = h.Events.Dequeue();
			connectionId = e.ConnectionId;
			channelId = e.Channel;
			error = (byte)e.Error;
			if (e.Data != null)
			{
				if (e.Data.Length > bufferSize)
				{
					error = (byte)NetworkError.MessageToLong;
					return e.Type;
				}
				System.Array.Copy(e.Data, buffer, e.Data.Length);
				receivedSize = e.Data.Length;
			}
			return e.Type;
		}

		private static Host Find(int port)
		{
			return hosts.Find(x => x.Port == port);
		}

		private static void Drop(Host h, int connectionId, NetworkError reason)
		{
			if (h.Peers.Remove(connectionId))
			{
				h.Events.Enqueue(new Event { Type = NetworkEventType.DisconnectEvent, ConnectionId = connectionId, Error = reason });
			}
		}

		private static bool IsLocal(string address)
		{
			return address == "localhost" || (IPAddress.TryParse(address, out IPAddress ip) && IPAddress.IsLoopback(ip));
		}
	}
}
