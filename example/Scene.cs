using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene stand-in: engine scenes and prefabs are not written, so the root objects the game
/// expects and each window's object tree are built here from one table of child paths and the
/// components they carry.
/// </summary>
public static partial class Scene
{
	public static readonly (string path, Type[] components)[] Table =
	{
		("Main Camera", new[] { typeof(Camera), typeof(AmplifyMotionEffect) }),
		("FX/TemporaryObject", new[] { typeof(TemporaryObject) }),
		("HUD/FuelGauge", new[] { typeof(NGuiFuelGauge) }),
		("HUD/RotatingText", new[] { typeof(RotatingText) }),
		("HUD/GridPanel", new[] { typeof(NGuiGridPanelClipping) }),
		("Windows/OptionsNetwork", new[] { typeof(NGuiWdwOptionsNetwork) }),
		("GameManager", new[] { typeof(GUIWindowManager), typeof(GameManager), typeof(CustomInputs) }),
		("XUi", new[] { typeof(XUi) }),
		("Main Camera", new[] { typeof(AudioListener) }),
		("BackgroundMusic", new[] { typeof(BackgroundMusicMono) }),
		("Windows", new[] { typeof(NGUIWindowManager) }),
		("Windows/TitleMenu/Panel1", new[] { typeof(UIPanel), typeof(NGuiPanelFade) }),
		("Windows/TitleMenu/Panel1/lblTitle", new[] { typeof(UILabel), typeof(UILocalize) }),
		("Windows/TitleMenu/Panel1/lblLanguage", new[] { typeof(UILabel), typeof(UILocalize) }),
		("Windows/TitleMenu/Panel1/popLanguage", new[] { typeof(UIPopupList), typeof(NGuiLanguageSelection), typeof(BoxCollider) }),
		("Windows/TitleMenu/Panel1/btnNext", new[] { typeof(UIButton), typeof(NGuiSwitchToNextPanel), typeof(BoxCollider) }),
		("Windows/TitleMenu/Panel2", new[] { typeof(UIPanel), typeof(NGuiPanelFade) }),
		("Windows/TitleMenu/Panel2/btnBack", new[] { typeof(UIButton), typeof(NGuiSwitchToNextPanel), typeof(BoxCollider) }),
		("Windows/OptionsSelect", new Type[0]),
		("Windows/OptionsAudio", new[] { typeof(NGuiWdwOptionsAudio) }),
		("Windows/OptionsAudio/btnOk", Button),
		("Windows/OptionsAudio/btnCancel", Button),
		("Windows/OptionsAudio/btnApply", Button),
		("Windows/OptionsAudio/btnDefaults", Button),
		("Windows/OptionsAudio/lblOveralValue", new[] { typeof(UILabel) }),
		("Windows/OptionsAudio/lblAmbienceValue", new[] { typeof(UILabel) }),
		("Windows/OptionsAudio/lblMusicValue", new[] { typeof(UILabel) }),
		("Windows/OptionsAudio/lblMicValue", new[] { typeof(UILabel) }),
		("Windows/OptionsAudio/lblVoiceValue", new[] { typeof(UILabel) }),
		("Windows/OptionsAudio/sldOverallVol", Slider),
		("Windows/OptionsAudio/sldAmbienceVol", Slider),
		("Windows/OptionsAudio/sldMusicVol", Slider),
		("Windows/OptionsAudio/sldMicVol", Slider),
		("Windows/OptionsAudio/sldVoiceVol", Slider),
		("Windows/OptionsAudio/sldOverallVol/Thumb", new[] { typeof(UISprite) }),
		("Windows/OptionsAudio/sldAmbienceVol/Thumb", new[] { typeof(UISprite) }),
		("Windows/OptionsAudio/sldMusicVol/Thumb", new[] { typeof(UISprite) }),
		("Windows/OptionsAudio/sldMicVol/Thumb", new[] { typeof(UISprite) }),
		("Windows/OptionsAudio/sldVoiceVol/Thumb", new[] { typeof(UISprite) }),
		("Windows/OptionsAudio/cbxEnableVoiceChat", new[] { typeof(UICheckbox), typeof(BoxCollider), typeof(UIButton) }),
		("Windows/OptionsAudio/cbxEnableVoiceChat/Checkmark", new[] { typeof(UISprite) }),
		("Windows/OptionsControls", new[] { typeof(NGuiWdwOptionsControls) }),
		("Windows/OptionsControls/btnOk", Button),
		("Windows/OptionsControls/btnApply", Button),
		("Windows/OptionsControls/btnCancel", Button),
		("Windows/OptionsControls/btnDefaults", Button),
		("Windows/OptionsControls/btnMouse", Button),
		("Windows/OptionsControls/btnJoystick", Button),
		("Windows/OptionsControls/lblMouseSensitivityValue", new[] { typeof(UILabel) }),
		("Windows/OptionsControls/sldMouseSensitivity", Slider),
		("Windows/OptionsControls/sldMouseSensitivity/Thumb", new[] { typeof(UISprite) }),
		("Windows/OptionsControls/cbxInvertMouse", new[] { typeof(UICheckbox), typeof(BoxCollider) }),
		("Windows/OptionsControls/cbxControllerSupport", new[] { typeof(UICheckbox), typeof(BoxCollider) }),
		("Windows/OptionsControls/Controls", new[] { typeof(UIGrid) }),
		("Windows/OptionsControls/Controls/Header", new[] { typeof(UILabel) }),
		("Windows/OptionsControls/Controls/Control/lblName", new[] { typeof(UILabel) }),
		("Windows/OptionsControls/Controls/Control/lblValue", new[] { typeof(UILabel) }),
		("Windows/OptionsControls/Controls/Control/Highlight", new[] { typeof(UISprite) }),
		("Windows/OptionsControls/Controls/Control/btnKey", Button),
		("Windows/NewGame", new[] { typeof(NGuiWdwNewGame) }),
		("Windows/NewGame/btnStart", Button),
		("Windows/NewGame/btnBack", Button),
		("Windows/NewGame/btnResetGameOptions", Button),
		("Windows/NewGame/Paging/btnPreviousPage", Button),
		("Windows/NewGame/Paging/btnNextPage", Button),
		("Windows/NewGame/GameOptionsPanel", new[] { typeof(MonoGameOptionPanel) }),
		("Windows/NewGame/GameOptionsPanel/Page1/GameMode", new[] { typeof(UIPopupList), typeof(BoxCollider) }),
		("Windows/NewGame/GameOptionsPanel/Page1/ServerPassword", new[] { typeof(UIInput), typeof(GameOptionRecursiveInputMono), typeof(BoxCollider) }),
		("Windows/NewGame/GameOptionsPanel/Page2/ServerPort", new[] { typeof(UIInput), typeof(GameOptionRecursiveInputMono), typeof(BoxCollider) }),
		("Steam", new[] { typeof(Steam) }),
		("ConnectionManager", new[] { typeof(ConnectionManager) }),
		("Tooltip", new[] { typeof(UILabel), typeof(NGuiTooltip) }),
		("Windows/ConnectToServer", new[] { typeof(NGuiWdwConnectToServerV2) }),
		("Windows/ConnectToServer/PanelLeft/PanelTop/lblServerList", Label),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnlstToolbar", new[] { typeof(NGuiActionList) }),
		("Windows/ConnectToServer/PanelLeft/PanelTop/lblCntStock", Label),
		("Windows/ConnectToServer/PanelLeft/PanelTop/lblCntModded", Label),
		("Windows/ConnectToServer/PanelLeft/PanelTop/lblCntPeer", Label),
		("Windows/ConnectToServer/PanelLeft/PanelTop/lblCntFriends", Label),
		("Windows/ConnectToServer/PanelLeft/PanelTop/lblCntHistory", Label),
		("Windows/ConnectToServer/PanelLeft/PanelTop/lblCntLAN", Label),
		("Windows/ConnectToServer/PanelLeft/PanelTop/edtFilterServerName", Input),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForServerName", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForWorldName", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForLocked", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForVAC", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForRunning", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForDifficulty", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForFeral", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForPlayers", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForPing", SortHeader),
		("Windows/ConnectToServer/PanelLeft/btnlstServers", new[] { typeof(NGuiActionList) }),
		("Windows/ConnectToServer/PanelLeft/PanelBottom/btnlstPages", new[] { typeof(NGuiActionList) }),
		("Windows/ConnectToServer/PanelLeft/PanelBottom/btnBack", Button),
		("Windows/ConnectToServer/PanelLeft/PanelBottom/btnRefresh", new[] { typeof(UIButton), typeof(TweenColor), typeof(BoxCollider) }),
		("Windows/ConnectToServer/PanelLeft/PanelBottom/btnConnect", Button),
		("Windows/ConnectToServer/PanelLeft/PanelBottom/edtIP", Input),
		("Windows/ConnectToServer/PanelLeft/PanelBottom/edtPort", Input),
		("Windows/ConnectToServer/PanelLeft/pupNeedEAC/lblNeedEAC", Label),
		("Windows/ConnectToServer/PanelLeft/pupNeedEAC/btnPassSubmit", Button),
		("Windows/ConnectToServer/PanelRight/PanelTop/lblServerName", Label),
		("Windows/ConnectToServer/PanelRight/PanelTop/lblServerDescription", Label),
		("Windows/ConnectToServer/PanelRight/PanelBottom/btnWeblink", new[] { typeof(UILabel), typeof(NGuiButtonWWW), typeof(BoxCollider) }),
		("Windows/ConnectToServer/PanelRight/PanelBottom/btnFavorites", Button),
		("Windows/ConnectToServer/PanelRight/btnlstProperties", new[] { typeof(NGuiActionList) }),
		("Windows/ConnectToServer/PanelRight/ServerRow", new[] { typeof(MonoGameBrowserServerRow), typeof(BoxCollider) }),
		("Windows/ConnectToServer/PanelRight/ServerRow/Background", new[] { typeof(UISprite) }),
		("Windows/ConnectToServer/PanelRight/ServerRow/lblGameName", Label),
		("Windows/ConnectToServer/PanelRight/ServerRow/lblPlayerName", Label),
		("Windows/ConnectToServer/PanelRight/ServerRow/lblGameMode", Label),
		("Windows/ConnectToServer/PanelRight/ServerRow/lblLevelName", Label),
		("Windows/ConnectToServer/PanelRight/ServerRow/lblCurrentPlayers", Label),
		("Windows/ConnectToServer/PanelRight/ServerRow/lblMaxPlayers", Label),
		("Windows/ConnectToServer/PanelRight/ServerRow/lblCountryCode", Label),
		("Windows/ConnectToServer/PanelRight/ServerRow/Icons/texLock", new[] { typeof(UITexture) }),
		("Windows/ConnectToServer/PanelRight/ServerRow/Icons/sprVAC", new[] { typeof(UISprite) }),
		("Windows/ConnectToServer/PanelRight/ServerRow/Icons/texStar", new[] { typeof(UITexture), typeof(MonoGameBrowserFavoritesIcon), typeof(BoxCollider) }),
		("Windows/ServerPassword", new[] { typeof(NGuiWdwServerPassword) }),
		("Windows/ServerPassword/lblWrongPassword", Label),
		("Windows/ServerPassword/edtPassword", Input),
		("Windows/ServerPassword/btnSubmit", Button),
		("Windows/ServerPassword/btnCancel", Button),
	};

	/// <summary>Objects the scene holds switched off: the windows (until opened) and row templates.</summary>
	public static readonly string[] Inactive =
	{
		"Windows/OptionsNetwork", "Windows/TitleMenu", "Windows/TitleMenu/Panel2", "Windows/OptionsSelect", "Windows/OptionsAudio",
		"Windows/OptionsControls", "Windows/OptionsControls/Controls/Control", "Windows/NewGame",
		"Windows/ConnectToServer", "Windows/ConnectToServer/PanelLeft/pupNeedEAC", "Windows/ConnectToServer/PanelRight/ServerRow/Icons", "Windows/ServerPassword",
	};

	/// <summary>Builds the scene: each row's object with its parents, the inactive ones switched off, then the components and the prefab wiring.</summary>
	public static void Build()
	{
		foreach ((string path, Type[] components) in Table)
		{
			Make(path);
		}
		foreach (string path in Inactive)
		{
			Find(path).SetActive(false);
		}
		foreach ((string path, Type[] components) in Table)
		{
			GameObject go = Find(path);
			foreach (Type t in components)
			{
				go.AddComponent(t);
			}
		}
		Find("Main Camera").tag = "MainCamera";
		SetUpMenus();
		SetUpNetwork();
	}

	/// <summary>Finds the object at PATH, inactive ones too, making it and its parents if missing.</summary>
	public static GameObject Make(string path)
	{
		string[] parts = path.Split('/');
		Transform t = null;
		foreach (string part in parts)
		{
			Transform next = t == null ? Root(part) : t.Find(part);
			if (next == null)
			{
				next = new GameObject(part).transform;
				next.SetParent(t, false);
			}
			t = next;
		}
		return t.gameObject;
	}

	/// <summary>Finds the object at PATH, inactive ones too, or null.</summary>
	public static GameObject Find(string path)
	{
		string[] parts = path.Split(new[] { '/' }, 2);
		Transform root = Root(parts[0]);
		Transform t = root == null || parts.Length == 1 ? root : root.Find(parts[1]);
		return t == null ? null : t.gameObject;
	}

	private static Transform Root(string name)
	{
		foreach (Transform t in UnityEngine.Object.FindRoots())
		{
			if (t.name == name)
			{
				return t;
			}
		}
		return null;
	}
}
