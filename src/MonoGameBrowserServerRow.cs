/*
 * Shows one server in the browser list and lets the player pick it. SetGameInfo fills the labels
 * and colours the star, lock and sprVAC icons from a GameServerInfo. HideGameInfo marks the row
 * empty, so Update blanks its labels each frame. A click copies the server's IP and port into the
 * connect window and GamePrefs, records the server in the static lastClickedInfo and in
 * ConnectionManager, then asks the Steam master server for details. A double click does the same
 * without that request, then presses the connect button. LateUpdate highlights whichever row
 * matches lastClickedInfo.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using static Steam;



public partial class MonoGameBrowserServerRow : MonoBehaviour {
	public GameServerInfo gameServerInfo;

	public UILabel lblCurrentPlayers;
	public UILabel lblGameMode;
	public UILabel lblGameName;
	public UILabel lblLevelName;
	public UILabel lblMaxPlayers;
	public UILabel lblCountryCode;
	public UILabel lblPlayerName;

	public UITexture texLock;
	public UITexture texStar;

	public UISprite sprVAC;

	private UISprite	background;

	private UIInput inputIP;
	private UIInput inputPort;

	private UIGrid grid;

	/// <summary>
	/// Shared by every row, so at most one selection exists across the whole list.
	/// </summary>
	private static GameServerInfo lastClickedInfo;

	/// <summary>
	/// Set by SetGameInfo and cleared by HideGameInfo; Update and LateUpdate read it every frame.
	/// </summary>
	private bool hasGameServerInfo = false;

	public void SetGameInfo(GameServerInfo gameServerInfo)
	{
		this.gameServerInfo = gameServerInfo;
		this.hasGameServerInfo = true;

		lblGameName.text = gameServerInfo.GetValue(GameInfoString.GameName);
		lblPlayerName.text = gameServerInfo.GetValue(GameInfoString.GameHost);
		lblGameMode.text = gameServerInfo.GetValue(GameInfoString.GameMode);
		lblLevelName.text = gameServerInfo.GetValue(GameInfoString.LevelName);
		lblMaxPlayers.text = gameServerInfo.GetValue(GameInfoInt.MaxPlayers).ToString();
		lblCurrentPlayers.text = gameServerInfo.GetValue(GameInfoInt.CurrentPlayers).ToString();
		lblCountryCode.text = gameServerInfo.GetValue(GameInfoString.CountryCode);

		if (gameServerInfo.IsFavorite)
		{
			texStar.color  = Color.yellow;
		} 
		else {
			texStar.color = Color.gray;
		}

		// The lock is white when a password is required and gray otherwise; sprVAC follows the
		// EACEnabled flag the same way.
		if (gameServerInfo.GetValue(GameInfoBool.IsPasswordProtected))
		{
			texLock.color = Color.white;
		}
		else
		{
			texLock.color = Color.gray;
		}

		if (gameServerInfo.GetValue(GameInfoBool.EACEnabled))
		{
			sprVAC.color = Color.white;
		}
		else
		{
			sprVAC.color = Color.gray;
		}
		// Children are shown only after every label and icon colour has been set.
		EnableChildren();
	}

	public void HideGameInfo()
	{
		// gameServerInfo itself is kept, so OnClick still acts on the last server shown.
		hasGameServerInfo = false;
		DisableChildren();
	}

	protected IEnumerator RefreshLater()
	{
		// Waits until the end of the frame before the grid is activated and repositioned.
		yield return new WaitForEndOfFrame();
		
		this.grid.gameObject.SetActive(true);
		this.grid.Reposition();
	}

	protected void OnClick()
	{
		if (this.gameServerInfo == null)
			return;

		// The connect window's inputs are found by fixed child paths, which must match the
		// window's hierarchy.
		UnityEngine.Transform t = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.ConnectToServer);
		this.inputIP = t.Find("PanelLeft/PanelBottom/edtIP").GetComponent<UIInput>();
		this.inputPort = t.Find("PanelLeft/PanelBottom/edtPort").GetComponent<UIInput>();

		this.inputIP.value = this.gameServerInfo.GetValue(GameInfoString.IP);
		this.inputPort.value = this.gameServerInfo.GetValue(GameInfoInt.Port).ToString();

		GamePrefs.Set(EnumGamePrefs.ConnectToServerIP, this.gameServerInfo.GetValue(GameInfoString.IP));
		// The port is stored in prefs as the raw number, while the input field gets its string
		// form.
		GamePrefs.Set(EnumGamePrefs.ConnectToServerPort, this.gameServerInfo.GetValue(GameInfoInt.Port));

		lastClickedInfo = this.gameServerInfo;

		SingletonMonoBehaviour<ConnectionManager>.Instance.LastGameServerInfo = lastClickedInfo;

		// Subscribes before the request so the reply cannot be missed; GameInfoResult removes the
		// handler again.
		Steam.Masterserver.Client.GameServerDetailsEvent += new GameServerDetailsCallback(this.GameInfoResult);
		Steam.Masterserver.Client.GetGameServerInfo(gameServerInfo);
		// LateUpdate then keeps this row white because it now matches lastClickedInfo.
		this.background.color = Color.white;
	}

	protected void GameInfoResult(GameServerInfo info, bool success)
	{
		// Removing a newly built delegate works because delegates compare by target and method;
		// the handler is removed on success and on failure.
		Steam.Masterserver.Client.GameServerDetailsEvent -= new GameServerDetailsCallback(this.GameInfoResult);

		if (success)
		{
			this.ShowDetailedInfo();
		}
		else
		{
			Log.Out("Error getting game info details");
		}
	}

	/// <summary>
	/// Same selection as OnClick without the details request, then presses the connect window's
	/// connect button to join.
	/// </summary>
	protected void OnDoubleClick()
	{
		if (this.gameServerInfo == null)
			return;
		
		UnityEngine.Transform t = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.ConnectToServer);
		this.inputIP = t.Find("PanelLeft/PanelBottom/edtIP").GetComponent<UIInput>();
		this.inputPort = t.Find("PanelLeft/PanelBottom/edtPort").GetComponent<UIInput>();
		
		this.inputIP.value = this.gameServerInfo.GetValue(GameInfoString.IP);
		this.inputPort.value = this.gameServerInfo.GetValue(GameInfoInt.Port).ToString();
		
		GamePrefs.Set(EnumGamePrefs.ConnectToServerIP, this.gameServerInfo.GetValue(GameInfoString.IP));
		GamePrefs.Set(EnumGamePrefs.ConnectToServerPort, this.gameServerInfo.GetValue(GameInfoInt.Port));
		
		lastClickedInfo = this.gameServerInfo;
		
		SingletonMonoBehaviour<ConnectionManager>.Instance.LastGameServerInfo = lastClickedInfo;

		this.background.color = Color.white;

		// The connect button's OnClick is sent only after the inputs and prefs already hold this
		// server's address.
		t.Find("PanelLeft/PanelBottom/btnConnect").gameObject.SendMessage("OnClick");
	}

	protected void Start()
	{
		// Caches the background sprite; OnClick and LateUpdate depend on it, so a child named
		// "Background" must exist.
		background = this.transform.FindChild("Background").gameObject.GetComponent<UISprite>();
	}

	protected void Update()
	{
		if(!hasGameServerInfo)
		{
			this.lblGameName.text = string.Empty;
			this.lblPlayerName.text = string.Empty;
			this.lblGameMode.text = string.Empty;
			this.lblLevelName.text = string.Empty;
			this.lblMaxPlayers.text = string.Empty;
			this.lblCurrentPlayers.text = string.Empty;
			this.lblCountryCode.text = string.Empty;
		}
	}

	protected void LateUpdate()
	{
		// Runs after Update every frame and overrides any colour set elsewhere, so the highlight
		// follows lastClickedInfo alone. Rows whose info has the same hash code count as the
		// selected one.
		if (this.hasGameServerInfo && gameServerInfo != null && lastClickedInfo != null && gameServerInfo.GetHashCode() == lastClickedInfo.GetHashCode())
		{
			background.color = Color.white;
		}
		else
		{
			background.color = Color.gray;
		}
	}
}
