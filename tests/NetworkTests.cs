/*
 * Tests drive ConnectionManager against a raw NetworkTransport host that the test binds itself,
 * reading connect and data events and sending packages back by channel. A second class drives the
 * server browser window through host commands: the rows shown in each list tab, the tab counts,
 * sorting, filtering and paging, details, favourites, and the password and address flow. The
 * browser tests build the scene in their constructor. They add servers with the "server" command
 * or seed ServerFavorites.txt under UserData before opening the window.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class NetworkTests : EngineTest
{
	/// <summary>
	/// Three ReliableSequenced channels match the client's layout: channels 0 and 1 carry packages,
	/// and channel 2 carries the password exchange.
	/// </summary>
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

	/// <summary>
	/// Reads one event into a 64-byte buffer and returns only the bytes actually received, so
	/// comparisons see exact payloads.
	/// </summary>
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
		Scene.Build();
		// The client reaches a server on its given port plus three, so this host on 27003 answers
		// the connect to 27000.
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
		// After connecting, the client sends only the single auth message on channel 2; nothing
		// else is queued.
		Assert.Equal(NetworkEventType.Nothing, ServerReceive(server, out _, out _, out _));

		NetworkTransport.Send(server, conn, 0, Encoding.UTF8.GetBytes("a"), 1, out byte error);
		NetworkTransport.Send(server, conn, 1, Encoding.UTF8.GetBytes("bc"), 2, out error);
		NetworkTransport.Send(server, conn, 2, new byte[] { 0 }, 1, out error);
		EngineLoop.Frame();
		// Packages on channels 0 and 1 reach Received with their channel. The channel 2 reply is
		// not added there but sets the state to InvalidPassword.
		Assert.Equal(new[] { "0:a", "1:bc" }, cm.Received.Select(r => r.channel + ":" + Encoding.UTF8.GetString(r.data)));
		Assert.Equal("InvalidPassword", cm.State);

		NetworkTransport.Disconnect(server, conn, out error);
		EngineLoop.Frame();
		// A disconnect from the server ends the client role and closes the UDP socket, shown by
		// -1.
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
		// With nothing listening, one frame reports a timeout, no server connections remain and
		// the socket is closed.
		Assert.Equal("Failed: Timeout", cm.State);
		Assert.Null(cm.ConnectionsToServer);
		Assert.Equal(-1, NetworkCommonUNET.UdpSocket);
	}
}

/// <summary>The server browser, driven through the host's commands on the scene the host builds.</summary>
public class ServerBrowserTests : EngineTest
{
	/// <summary>
	/// W is the window root, and Rows holds the list items Item0 to Item21 that the browser reuses
	/// for each page.
	/// </summary>
	private const string W = "Windows/ConnectToServer/";
	private const string Rows = W + "PanelLeft/btnlstServers/";

	public ServerBrowserTests()
	{
		GamePrefs.Instance.Load();
		Scene.Build();
		EngineLoop.Frame();
	}

	private static string[] ShownRows()
	{
		// Items 0 to 21 make up one page of 22 rows. Only active items count, so a short page
		// returns fewer.
		return Enumerable.Range(0, 22).Select(i => Scene.Find(Rows + "Item" + i)).Where(go => go.activeSelf).Select(go => go.GetComponent<UILabel>().text).ToArray();
	}

	private static string Counts()
	{
		// Joins the six tab counters in display order: Stock, Modded, Peer, Friends, History, LAN.
		return string.Join(" ", new[] { "Stock", "Modded", "Peer", "Friends", "History", "LAN" }.Select(n => Text(W + "PanelLeft/PanelTop/lblCnt" + n)));
	}

	[Fact]
	public void ListCountsTabsFiltersSortsAndPages()
	{
		// S1 to S24 are dedicated and unmodded, so all of them land in Stock. Their ping equals
		// their number.
		for (int i = 1; i <= 24; i++)
		{
			Run($"server S{i} 127.0.0.1 {27000 + i} IsDedicated=true Ping={i}");
		}
		Run("server Alpha 127.0.0.1 26900 IsDedicated=true IsModded=true LevelName=Nav GameDifficulty=2 ZombiesRun=1 EnemyDifficulty=1 CurrentPlayers=3 MaxPlayers=8 Ping=40 IsPasswordProtected=true EACEnabled=true list=LAN",
			"server Pal 127.0.0.1 26910 list=Friends", "open ConnectToServer", "frames 40");
		// Alpha is modded and listed on LAN, so it counts once under Modded and once under LAN.
		// Pal is not dedicated and is a friend, so it counts under Peer and Friends.
		Assert.Equal("24 1 1 1 0 1", Counts());
		Assert.Equal(UITweener.Style.Once, Scene.Find(W + "PanelLeft/PanelBottom/btnRefresh").GetComponent<TweenColor>().style);
		Assert.Equal(22, ShownRows().Length);
		// 24 stock servers at 22 per page leave 2 rows on the second page.
		Run($"click {W}PanelLeft/PanelBottom/btnlstPages/Item1", "frames 15");
		Assert.Equal(2, ShownRows().Length);
		// Two clicks on the ping header give descending order, so S24 (ping 24) comes first.
		Run($"click {W}PanelLeft/PanelTop/btnSortForPing", "frames 15", $"click {W}PanelLeft/PanelTop/btnSortForPing", "frames 15");
		Assert.StartsWith("S24 |", ShownRows()[0]);
		Run($"type {W}PanelLeft/PanelTop/edtFilterServerName s1", "frames 15");
		// The filter "s1" matches S1 and S10 to S19, which is 11 servers.
		Assert.Equal(11, ShownRows().Length);
		Run($"type {W}PanelLeft/PanelTop/edtFilterServerName", $"click {W}PanelLeft/PanelTop/btnlstToolbar/Item1", "frames 15");
		// Modded tab columns are, in order: name, empty, level, password marker, anti-cheat
		// marker, zombie run mode, difficulty, feral marker, players, ping.
		Assert.Equal(new[] { "Alpha |  | Nav | (server_locked) | (server_cheat) | (server_z_always_run) | 3 | (server_feral) | 3 / 8 | 40 | " }, ShownRows());
		Run($"click {W}PanelLeft/PanelTop/btnlstToolbar/Item3", "frames 15");
		// The Friends tab shows defaults for unset values: 0 / 0 players and ping 0.
		Assert.Equal(new[] { "Pal |  |  |  |  | (server_z_default) | 1 |  | 0 / 0 | 0 | " }, ShownRows());
	}

	[Fact]
	public void HistoryListsUnansweredServersWithQuestionMarksFavouritesFirst()
	{
		Directory.CreateDirectory(UserData);
		File.WriteAllLines(Path.Combine(UserData, "ServerFavorites.txt"), new[] { "History\t127.0.0.1\t26001\tOld\t100", "History\t127.0.0.1\t26002\tNew\t200", "Favorites\t127.0.0.1\t26003\tFav\t0" });
		Run("open ConnectToServer", "frames 10", $"click {W}PanelLeft/PanelTop/btnlstToolbar/Item4", "frames 15");
		// Servers known only from the file have not answered, so each column shows "?".
		const string unanswered = " | ? | ? | ? | ? | ?(server_z_default) | ? | ? | ? | ? | ?";
		// The favourite sorts ahead of the history entries, which are ordered New then Old. Only
		// the History counter counts them.
		Assert.Equal(new[] { "Fav" + unanswered + "(server_favorite)", "New" + unanswered, "Old" + unanswered }, ShownRows());
		Assert.Equal("0 0 0 0 3 0", Counts());
	}

	[Fact]
	public void SelectingARowShowsDetailsWithWorldTime()
	{
		Run("server Alpha 127.0.0.1 26900 IsDedicated=true ServerDescription=Hi ServerWebsiteURL=http://localhost/ CurrentServerTime=53500 LootAbundance=50",
			"open ConnectToServer", "frames 10", $"click {Rows}Item0", "frames 1");
		Assert.Equal(("Alpha", "Hi", "http://localhost/"), (Text(W + "PanelRight/PanelTop/lblServerName"), Text(W + "PanelRight/PanelTop/lblServerDescription"), Text(W + "PanelRight/PanelBottom/btnWeblink")));
		Assert.Equal("服务器时间 | 3天, 05:30 ", Text(W + "PanelRight/btnlstProperties/Item0"));
		Assert.Equal("拾取物品数量 | 50", Text(W + "PanelRight/btnlstProperties/Item8"));
	}

	[Fact]
	public void ConnectAsksPasswordAgainAfterAWrongOneThenJoinsOwnServerTypedAddressIsKeptAndAntiCheatServerShowsPopup()
	{
		// Starts a local server with a password. It appears on the Peer tab (toolbar Item2) as
		// Item0.
		Assert.Equal(NetworkConnectionError.NoError, Steam.Network.StartServers("secret"));
		Run("server Cheat 127.0.0.1 26920 IsDedicated=true EACEnabled=true", "open ConnectToServer", "frames 10", $"doubleclick {Rows}Item0");
		// Double-clicking a server that requires EAC opens the EAC popup instead of connecting.
		Assert.True(Scene.Find(W + "PanelLeft/pupNeedEAC").activeSelf);
		Run($"click {W}PanelLeft/PanelTop/btnlstToolbar/Item2", "frames 15", $"click {Rows}Item0", $"click {W}PanelLeft/PanelBottom/btnConnect");
		Assert.True(Scene.Find("Windows/ServerPassword").activeSelf);
		Run("type Windows/ServerPassword/edtPassword wrong", "click Windows/ServerPassword/btnSubmit", "frames 2");
		// A wrong password keeps the dialog open and shows the error label. The right one
		// connects, and the server's first package on channel 0 is the user name.
		Assert.True(Scene.Find("Windows/ServerPassword/lblWrongPassword").activeInHierarchy);
		Run("type Windows/ServerPassword/edtPassword secret", "click Windows/ServerPassword/btnSubmit", "frames 2");
		ConnectionManager cm = ConnectionManager.Instance;
		Assert.Equal(("Connected", "0:" + System.Environment.UserName), (cm.State, string.Join(" ", cm.Received.Select(r => r.channel + ":" + Encoding.UTF8.GetString(r.data)))));
		Assert.False(Scene.Find("Windows/ConnectToServer").activeSelf);

		Run("open ConnectToServer", $"type {W}PanelLeft/PanelBottom/edtIP localhost", $"type {W}PanelLeft/PanelBottom/edtPort 65533");
		// Port 65533 disables Connect, while 26000 enables it. The typed address and port are
		// saved to GamePrefs even though the connection times out.
		Assert.False(Scene.Find(W + "PanelLeft/PanelBottom/btnConnect").GetComponent<UIButton>().enabled);
		Run($"type {W}PanelLeft/PanelBottom/edtPort 26000", $"click {W}PanelLeft/PanelBottom/btnConnect", "frames 2");
		Assert.Equal(("Failed: Timeout", "localhost", 26000), (cm.State, GamePrefs.GetString(EnumGamePrefs.ConnectToServerIP), GamePrefs.GetInt(EnumGamePrefs.ConnectToServerPort)));
	}

	[Fact]
	public void FavouriteButtonAndRowIconAddAndRemoveTheServer()
	{
		Run("server Alpha 127.0.0.1 26900 IsDedicated=true", "open ConnectToServer", "frames 10", $"click {Rows}Item0",
			$"click {W}PanelRight/PanelBottom/btnFavorites", "frames 15");
		Assert.Equal("1 0 0 0 1 0", Counts());
		Assert.EndsWith("(server_favorite)", ShownRows()[0]);
		Assert.Contains("Favorites\t127.0.0.1\t26900\tAlpha", File.ReadAllText(Path.Combine(UserData, "ServerFavorites.txt")));
		Assert.Equal(Color.yellow, Scene.Find(W + "PanelRight/ServerRow/Icons/texStar").GetComponent<UITexture>().color);
		// Clicking the detail row copies the server's IP back into the emptied address field.
		Run($"type {W}PanelLeft/PanelBottom/edtIP", $"click {W}PanelRight/ServerRow");
		Assert.Equal("127.0.0.1", Scene.Find(W + "PanelLeft/PanelBottom/edtIP").GetComponent<UIInput>().value);
		// Clicking the star again removes the favourite: History drops to 0 and the file is left
		// empty.
		Run($"click {W}PanelRight/ServerRow/Icons/texStar", "frames 15");
		Assert.Equal("1 0 0 0 0 0", Counts());
		Assert.Equal("", File.ReadAllText(Path.Combine(UserData, "ServerFavorites.txt")));
	}
}
