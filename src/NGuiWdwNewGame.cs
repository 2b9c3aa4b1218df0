/*
 * Runs the new-game window: Awake finds its buttons and option panel under the window transform
 * and makes this component each button's click delegate, then NGuiButtonOnClick routes every
 * click. Start closes the window, writes game mode and the panel's options to GamePrefs,
 * initialises weather and starts the servers, showing a message box if that fails. Back returns to
 * the title menu, and the reset and paging buttons forward to the option panel. Preference-change
 * listening is tied to the window's open and close.
 */
using System;
using static Steam;
using UnityEngine;

public class NGuiWdwNewGame : MonoBehaviour, IGamePrefsChangedListener, INGuiButtonOnClick
{
	private GUIWindowManager windowManager;
	private Transform btnStart;
	private Transform btnBack;
	private Transform btnResetNewGameOptions;
	private Transform panelGameOptions;
	private NGuiListWorlds nguilistworlds;
	private UIInput inputPassword;
	private UICheckbox cbxPublicAccess;
	private UICheckbox cbxAllowAds;
	private UICheckbox cbxAllowCheats;
	private UILabel lblVersion;
	private UILabel lblPing;
	private Transform WdgGamePanel;
	private Transform btnPreviousPage;
	private Transform btnNextPage;
	private MonoGameOptionPanel gameOptionPanel;

	private bool IsFirstAwake = true;

	protected void Awake()
	{
		windowManager = UnityEngine.Object.FindObjectOfType(typeof(GUIWindowManager)) as GUIWindowManager;
		Transform activeWindow = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.NewGame);
		btnStart = activeWindow.Find("btnStart");
		// Only buttons that are found get this component as their click delegate, so a missing
		// button simply never reports clicks.
		if (btnStart)
		{
			btnStart.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		btnBack = activeWindow.Find("btnBack");
		if (btnBack)
		{
			btnBack.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		btnResetNewGameOptions = activeWindow.Find("btnResetGameOptions");
		if (btnResetNewGameOptions)
		{
			btnResetNewGameOptions.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		panelGameOptions = activeWindow.Find("GameOptionsPanel");
		if (panelGameOptions)
		{
			gameOptionPanel = panelGameOptions.GetComponent<MonoGameOptionPanel>();
		}
		btnPreviousPage = activeWindow.FindInChilds("btnPreviousPage");
		if (btnPreviousPage)
		{
			btnPreviousPage.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		btnNextPage = activeWindow.FindInChilds("btnNextPage");
		if (btnNextPage)
		{
			btnNextPage.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
	}

	private void Awake1()
	{
	}

	protected void OnEnable()
	{
		if (!IsFirstAwake)
		{
			Awake1();
		}
	}

	protected void OnOpen()
	{
		// Paired with the removal in OnClose, so this listener is registered only while the window
		// is open.
		GamePrefs.AddChangeListener(this);
	}

	protected void OnClose()
	{
		GamePrefs.RemoveChangeListener(this);
	}

	public void NGuiButtonOnClick(Transform _t) {
        // Start counts only while its game object is active; an inactive Start falls through to
        // the other comparisons, none of which match it, so the click does nothing.
        if (btnStart.gameObject.activeSelf && _t == btnStart) {
            this.windowManager.Close(EnumNGUIWindow.NewGame.ToString());
            // Game mode and the panel's options are written before the servers start; the password
            // handed to StartServers is read from GamePrefs at that moment.
            GamePrefs.SetPersistent(EnumGamePrefs.GameMode, true);
            gameOptionPanel.SaveGameOptions();
            WeatherManager.InitForNewGame();
            NetworkConnectionError err  = Steam.Network.StartServers( GamePrefs.GetString( EnumGamePrefs.ServerPassword ) );
            // The new-game window is already closed here, so the error shows on its own in a
            // message box, with the error value turned to text by joining it to an empty string.
            if (err != NetworkConnectionError.NoError) {
                GUIWindowMessageBox messageBox = windowManager.GetWindow(GUIWindowMessageBox.ID) as GUIWindowMessageBox;
                messageBox.header = "Error initialising server: ";
                messageBox.message = string.Empty + err;
                windowManager.Open(messageBox, true, false);
            }
        } else {
            if( _t == btnBack ) {
                
                this.windowManager.Close(EnumNGUIWindow.NewGame.ToString());
                this.windowManager.Open(EnumNGUIWindow.TitleMenu.ToString(), true, false);
            } else {
                // The comparisons run in order and at most one branch acts per click; any other
                // transform is ignored.
                if( _t == btnResetNewGameOptions ) {
                    
                    gameOptionPanel.ResetToDefaults();
                } else {
                    if( _t == btnPreviousPage ) {
                        
                        gameOptionPanel.PreviousPage();
                    } else {
                        if( _t == btnNextPage ) {
                            
                            gameOptionPanel.NextPage();
                        }
                    }
                }
            }
        }
    }

	public void OnListSelected()
	{
	}

	public void UpdateFloat(EnumGamePrefs _enum, float val)
	{
	}

	public void OnGamePrefChanged(EnumGamePrefs _gamePrefEnum)
	{
	}

	private void UpdateGUI()
	{
	}
}
