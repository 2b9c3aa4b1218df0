/*
 * Sets up the server browser and lets servers be listed by hand. SetUpNetwork binds the ServerRow
 * object's labels and icons and sets two fixed texts. RegisterServer builds a GameServerInfo from
 * arguments and registers it.
 */
using System;
using UnityEngine;

/// <summary>The server browser's part of the scene: what its prefabs set in the inspector.</summary>
public static partial class Scene
{
	private static Type[] Label => new[] { typeof(UILabel) };

	private static Type[] Input => new[] { typeof(UIInput), typeof(BoxCollider) };

	private static Type[] SortHeader => new[] { typeof(UIToggle), typeof(UIButton), typeof(BoxCollider) };

	private static void SetUpNetwork()
	{
		const string row = "Windows/ConnectToServer/PanelRight/ServerRow/";
		// The row path ends in a slash so child names can be appended to it; trimming the slash
		// gives the row object itself.
		MonoGameBrowserServerRow r = Find(row.TrimEnd('/')).GetComponent<MonoGameBrowserServerRow>();
		r.lblGameName = Find(row + "lblGameName").GetComponent<UILabel>();
		r.lblPlayerName = Find(row + "lblPlayerName").GetComponent<UILabel>();
		r.lblGameMode = Find(row + "lblGameMode").GetComponent<UILabel>();
		r.lblLevelName = Find(row + "lblLevelName").GetComponent<UILabel>();
		r.lblCurrentPlayers = Find(row + "lblCurrentPlayers").GetComponent<UILabel>();
		r.lblMaxPlayers = Find(row + "lblMaxPlayers").GetComponent<UILabel>();
		r.lblCountryCode = Find(row + "lblCountryCode").GetComponent<UILabel>();
		r.texLock = Find(row + "Icons/texLock").GetComponent<UITexture>();
		r.texStar = Find(row + "Icons/texStar").GetComponent<UITexture>();
		r.sprVAC = Find(row + "Icons/sprVAC").GetComponent<UISprite>();
		Find("Windows/ConnectToServer/PanelLeft/pupNeedEAC/lblNeedEAC").GetComponent<UILabel>().text = "此服务器需要EAC反作弊";
		Find("Windows/ServerPassword/lblWrongPassword").GetComponent<UILabel>().text = "密码错误";
	}

	/// <summary>Makes a server known to the server list, as a server on the network would be: NAME IP PORT, then key=value values (list=LAN, Friends... picks the list).</summary>
	public static void RegisterServer(string[] args)
	{
		GameServerInfo info = new GameServerInfo();
		info.SetValue(GameInfoString.GameHost, args[0]);
		info.SetValue(GameInfoString.IP, args[1]);
		// The first three arguments are positional and required. A non-numeric port makes
		// int.Parse throw before anything is registered.
		info.SetValue(GameInfoInt.Port, int.Parse(args[2]));
		ServerListSource list = ServerListSource.Internet;
		for (int i = 3; i < args.Length; i++)
		{
			// Splitting at the first '=' only keeps any later ones in the value, so a=b=c sets key
			// a to b=c. An argument with no '=' has no value to read.
			string[] kv = args[i].Split(new[] { '=' }, 2);
			if (kv[0] == "list")
			{
				// Case is ignored, so list=lan and list=LAN pick the same source. Without a list
				// argument the server goes to Internet.
				list = (ServerListSource)Enum.Parse(typeof(ServerListSource), kv[1], true);
			}
			else
			{
				info.SetValue(kv[0], kv[1]);
			}
		}
		Steam.Masterserver.Client.RegisterServer(info, list);
	}
}
