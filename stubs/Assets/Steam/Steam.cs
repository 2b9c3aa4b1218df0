// Service stand-in for Steam: the per-frame update, the network layer and the server list, all in-process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class Steam : SingletonMonoBehaviour<Steam>
{
	/// <summary>Raised once a frame, for the network layer to pump its transport.</summary>
	public event Action UpdateEv;

	private readonly List<(GameServerInfo info, ServerListSource source)> servers = new List<(GameServerInfo, ServerListSource)>();
	private readonly Queue<(GameServerInfo info, ServerListSource source)> toReport = new Queue<(GameServerInfo, ServerListSource)>();
	private readonly Queue<GameServerInfo> detailRequests = new Queue<GameServerInfo>();
	private GameServerFoundCallback foundCallback;
	private GameServerDetailsCallback detailsCallback;
	private event GameServerDetailsCallback detailsEvent;
	private GameServerInfo ownServer;
	private string ownPassword;
	private int ownHost = -1;
	private readonly byte[] ownBuffer = new byte[1380];

	protected void Update()
	{
		UpdateEv?.Invoke();
		Network.UpdateOwnServer(this);
		Masterserver.Client.Update(this);
	}

	public static class Network
	{
		public static bool IsClient { get; set; }

		public static Action<string> ConnectionFailedEv = delegate { };

		public static Action<string> DisconnectedFromServerEv = delegate { };

		/// <summary>Raised once this program's own server has started.</summary>
		public static Action ServerStartedEv = delegate { };

		/// <summary>
		/// Starts this program's own server with the given password: the server list reports it
		/// (internet and LAN), and a transport host on its port + 3 answers clients.
		/// </summary>
		public static NetworkConnectionError StartServers(string _password)
		{
			Steam s = Instance;
			s.ownServer = new GameServerInfo();
			s.ownServer.SetValue(GameInfoString.IP, "127.0.0.1");
			s.ownServer.SetValue(GameInfoInt.Port, GamePrefs.GetInt(EnumGamePrefs.ServerPort));
			s.ownServer.SetValue(GameInfoString.GameHost, Environment.UserName);
			s.ownServer.SetValue(GameInfoString.GameMode, GamePrefs.GetString(EnumGamePrefs.GameMode));
			s.ownServer.SetValue(GameInfoBool.IsPasswordProtected, !string.IsNullOrEmpty(_password));
			s.ownServer.SetValue(GameInfoInt.CurrentPlayers, 1);
			s.ownServer.SetValue(GameInfoInt.MaxPlayers, 8);
			Masterserver.Client.RegisterServer(s.ownServer, ServerListSource.Internet);
			Masterserver.Client.RegisterServer(s.ownServer, ServerListSource.LAN);
			s.ownPassword = _password ?? string.Empty;
			NetworkTransport.RemoveHost(s.ownHost);
			NetworkCommonUNET.InitNetwork(true);
			s.ownHost = NetworkCommonUNET.UdpSocket;
			if (s.ownHost >= 0)
			{
				ServerStartedEv();
			}
			return s.ownHost < 0 ? NetworkConnectionError.CreateSocketOrThreadFailure : NetworkConnectionError.NoError;
		}

		/// <summary>The own server's host: a password on the authentication channel is answered 1 (and a greeting on channel 0) or 0.</summary>
		internal static void UpdateOwnServer(Steam s)
		{
			int auth = NetworkCommonUNET.GetChannelId(NetworkCommonUNET.EUnetChannels.AUTHENTICATION);
			while (s.ownHost >= 0 && NetworkTransport.ReceiveFromHost(s.ownHost, out int conn, out int channel, s.ownBuffer, s.ownBuffer.Length, out int size, out byte error) != NetworkEventType.Nothing)
			{
				if (channel != auth || size == 0)
				{
					continue;
				}
				string password = size == 1 && s.ownBuffer[0] == 0 ? string.Empty : Encoding.UTF8.GetString(s.ownBuffer, 0, size);
				bool ok = password == s.ownPassword;
				NetworkTransport.Send(s.ownHost, conn, auth, new[] { (byte)(ok ? 1 : 0) }, 1, out error);
				if (ok)
				{
					byte[] hello = Encoding.UTF8.GetBytes(s.ownServer.GetValue(GameInfoString.GameHost));
					NetworkTransport.Send(s.ownHost, conn, NetworkCommonUNET.GetChannelId(NetworkCommonUNET.EUnetChannels.NETPACKAGE_CHANNEL0), hello, hello.Length, out error);
				}
			}
		}
	}

	public static class Masterserver
	{
		/// <summary>
		/// The server list: it reports, one a frame, the servers registered with it and the
		/// favourites and history it was told of (kept in ServerFavorites.txt in the user folder).
		/// </summary>
		public static class Client
		{
			private static string FavoritesPath => Path.Combine(Application.persistentDataPath, "ServerFavorites.txt");

			public static bool IsRefreshing => Instance.toReport.Count > 0;

			public static event GameServerDetailsCallback GameServerDetailsEvent
			{
				add { Instance.detailsEvent += value; }
				remove { Instance.detailsEvent -= value; }
			}

			public static void RegisterGameServerCallbacks(GameServerFoundCallback _found, GameServerDetailsCallback _details)
			{
				Instance.foundCallback = _found;
				Instance.detailsCallback = _details;
			}

			public static void Disconnect()
			{
				StopRefreshing();
				Instance.foundCallback = null;
				Instance.detailsCallback = null;
			}

			/// <summary>Makes a server known to the list, in the list it is to be found in.</summary>
			public static void RegisterServer(GameServerInfo _info, ServerListSource _source)
			{
				Instance.servers.RemoveAll(e => e.source == _source && e.info.Equals(_info));
				Instance.servers.Add((_info, _source));
			}

			public static void RefreshList()
			{
				Steam s = Instance;
				s.toReport.Clear();
				foreach ((GameServerInfo info, ServerListSource source) e in s.servers)
				{
					s.toReport.Enqueue(e);
				}
				foreach ((GameServerInfo info, ServerListSource source) e in ReadFavorites())
				{
					GameServerInfo live = s.servers.Find(x => x.info.Equals(e.info)).info;
					if (live != null)
					{
						e.info.Merge(live, e.source);
					}
					s.toReport.Enqueue(e);
				}
			}

			public static void StopRefreshing()
			{
				Instance.toReport.Clear();
			}

			/// <summary>Adds the server to the favourites, or with _history to the history.</summary>
			public static void AddFavorite(GameServerInfo _info, bool _history)
			{
				SetFavorite(_info, _history, true);
			}

			public static void RemoveFavorite(GameServerInfo _info, bool _history)
			{
				SetFavorite(_info, _history, false);
			}

			private static void SetFavorite(GameServerInfo _info, bool _history, bool _add)
			{
				List<(GameServerInfo info, ServerListSource source)> list = ReadFavorites();
				ServerListSource source = _history ? ServerListSource.History : ServerListSource.Favorites;
				list.RemoveAll(e => e.source == source && e.info.Equals(_info));
				if (_add)
				{
					list.Add((_info, source));
				}
				WriteFavorites(list);
			}

			/// <summary>Asks for the server's details: the next frame fills them into _info and tells the details callbacks.</summary>
			public static void GetGameServerInfo(GameServerInfo _info)
			{
				Instance.detailRequests.Enqueue(_info);
			}

			internal static void Update(Steam s)
			{
				while (s.detailRequests.Count > 0)
				{
					GameServerInfo info = s.detailRequests.Dequeue();
					GameServerInfo live = s.servers.Find(x => x.info.Equals(info)).info;
					if (live != null)
					{
						foreach (KeyValuePair<string, string> kv in live.GetDisplayValues())
						{
							info.SetValue(kv.Key, kv.Value);
						}
						info.IsNoResponse = false;
					}
					s.detailsCallback?.Invoke(info, live != null);
					s.detailsEvent?.Invoke(info, live != null);
				}
				if (s.toReport.Count > 0)
				{
					(GameServerInfo info, ServerListSource source) e = s.toReport.Dequeue();
					GameServerInfo found = new GameServerInfo();
					found.Merge(e.info, e.source);
					found.IsNoResponse = e.info.IsNoResponse;
					s.foundCallback?.Invoke(found, e.source);
				}
			}

			/// <summary>Each line: list, IP, port, name, last played; a server read back has not answered yet.</summary>
			private static List<(GameServerInfo info, ServerListSource source)> ReadFavorites()
			{
				List<(GameServerInfo, ServerListSource)> list = new List<(GameServerInfo, ServerListSource)>();
				if (File.Exists(FavoritesPath))
				{
					foreach (string line in File.ReadAllLines(FavoritesPath))
					{
						string[] f = line.Split('\t');
						GameServerInfo info = new GameServerInfo { IsNoResponse = true, LastPlayedLinux = int.Parse(f[4], CultureInfo.InvariantCulture) };
						info.SetValue(GameInfoString.IP, f[1]);
						info.SetValue(GameInfoInt.Port, int.Parse(f[2], CultureInfo.InvariantCulture));
						info.SetValue(GameInfoString.GameHost, f[3]);
						list.Add((info, (ServerListSource)Enum.Parse(typeof(ServerListSource), f[0])));
					}
				}
				return list;
			}

			private static void WriteFavorites(List<(GameServerInfo info, ServerListSource source)> _list)
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllLines(FavoritesPath, _list.ConvertAll(e => string.Join("\t", e.source, e.info.GetValue(GameInfoString.IP), e.info.GetValue(GameInfoInt.Port), e.info.GetValue(GameInfoString.GameHost), e.info.LastPlayedLinux)));
			}
		}
	}
}
