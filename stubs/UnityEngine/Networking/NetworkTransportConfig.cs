// Engine stand-in: the transport's settings, topology, channel kinds, event types and errors.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public class GlobalConfig
	{
		public uint ThreadAwakeTimeout { get; set; }
		public ushort ReactorMaximumReceivedMessages { get; set; }
		public ushort ReactorMaximumSentMessages { get; set; }
	}

	public class ConnectionConfig
	{
		internal readonly List<QosType> Channels = new List<QosType>();

		public uint DisconnectTimeout { get; set; }
		public byte MaxConnectionAttempt { get; set; }
		public uint MinUpdateTimeout { get; set; }
		public ushort PacketSize { get; set; } = 1440;

		/// <summary>Adds a channel; ids are given in order from 0.</summary>
		public byte AddChannel(QosType value)
		{
			Channels.Add(value);
			return (byte)(Channels.Count - 1);
		}
	}

	public class HostTopology
	{
		public ConnectionConfig DefaultConfig { get; }
		public int MaxDefaultConnections { get; }

		public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections)
		{
			DefaultConfig = defaultConfig;
			MaxDefaultConnections = maxDefaultConnections;
		}
	}

	/// <summary>
	/// Only one channel kind exists here, and Send treats every channel alike; Unity has more kinds
	/// with different delivery rules.
	/// </summary>
	public enum QosType
	{
		ReliableSequenced = 5
	}

	public enum NetworkEventType
	{
		DataEvent,
		ConnectEvent,
		DisconnectEvent,
		Nothing,
		BroadcastEvent
	}

	public enum NetworkError
	{
		Ok,
		WrongHost,
		WrongConnection,
		WrongChannel,
		NoResources,
		BadMessage,
		Timeout,
		MessageToLong,
		WrongOperation
	}
}
