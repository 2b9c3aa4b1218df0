/*
 * Tests drive the title menu and options windows through host commands and check the results in
 * GamePrefs, PlayerPrefs, widget state and the GamePrefs.txt file under UserData. Each test begins
 * with StartHost, which loads preferences, sets the menu state, builds the scene and runs one
 * frame. Restart saves PlayerPrefs, resets the engine loop and starts the host again, so a test
 * can check what persists across a restart. The options tests share one sequence: slider and popup
 * changes apply live, Cancel reverts them, and Apply, Ok or Defaults write GamePrefs.txt, which
 * SavedPrefs reads back as text.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The title-menu windows, driven through the host's commands on the scene the host builds.</summary>
public class MenusTests : EngineTest
{
	public MenusTests()
	{
		StartHost();
	}

	/// <summary>
	/// The game state is set to Menu before the scene is built, so the scene comes up as the title
	/// menu rather than in-game.
	/// </summary>
	private static void StartHost()
	{
		GamePrefs.Instance.Load();
		GameStats.Set(EnumGameStats.GameState, (int)GameState.Menu);
		Scene.Build();
		EngineLoop.Frame();
	}

	private static void Restart()
	{
		// PlayerPrefs is saved before the reset; without this, key bindings and other values
		// stored there would not reach the rebuilt host.
		PlayerPrefs.Save();
		EngineLoop.Reset();
		StartHost();
	}

	private static T Get<T>(string path)
	{
		return Scene.Find(path).GetComponent<T>();
	}

	/// <summary>
	/// Reads the file on every access, so each assertion sees what was last written to disk rather
	/// than a cached copy.
	/// </summary>
	private string SavedPrefs => File.ReadAllText(Path.Combine(UserData, "GamePrefs.txt"));

	[Fact]
	public void AudioSlidersSetPrefsLiveCancelRestoresApplySavesDefaultsReset()
	{
		Run("open OptionsAudio", "slide Windows/OptionsAudio/sldOverallVol 0.5");
		Assert.Equal("50%", Text("Windows/OptionsAudio/lblOveralValue"));
		// Moving the slider changes both the preference and AudioListener.volume immediately,
		// before Apply.
		Assert.Equal((0.5f, 0.5f), (GamePrefs.GetFloat(EnumGamePrefs.OptionsOverallAudioVolumeLevel), AudioListener.volume));
		Run("click Windows/OptionsAudio/btnCancel");
		// Cancel brings back the value of 1 that was in place when the window opened, and returns
		// to the options selection window.
		Assert.Equal((1f, 1f), (GamePrefs.GetFloat(EnumGamePrefs.OptionsOverallAudioVolumeLevel), AudioListener.volume));
		Assert.True(Scene.Find("Windows/OptionsSelect").activeSelf);
		Run("open OptionsAudio", "slide Windows/OptionsAudio/sldMusicVol 0.25", "click Windows/OptionsAudio/btnApply");
		Assert.Contains("OptionsMusicVolumeLevel=0.25", SavedPrefs);
		// Defaults both shows and saves the default music level, 0.6, displayed as "60%",
		// overwriting the 0.25 just applied.
		Run("click Windows/OptionsAudio/btnDefaults");
		Assert.Equal(("60%", 0.6f), (Text("Windows/OptionsAudio/lblMusicValue"), GamePrefs.GetFloat(EnumGamePrefs.OptionsMusicVolumeLevel)));
		Assert.Contains("OptionsMusicVolumeLevel=0.6", SavedPrefs);
	}

	[Fact]
	public void AudioVoiceWidgetsAreDisabledWhileAWorldIsLoaded()
	{
		// An active World marks a world as loaded, which is the condition for locking the voice
		// widgets.
		GameManager.Instance.World = new World();
		Run("open OptionsAudio", "click Windows/OptionsAudio/cbxEnableVoiceChat");
		// The checkbox still toggles the preference even though the widgets below are locked.
		Assert.True(GamePrefs.GetBool(EnumGamePrefs.OptionsVoiceChatEnabled));
		// The mic slider is only dimmed to 0.35 alpha; the voice slider has its collider disabled
		// so it cannot be clicked. Music is unaffected.
		Assert.Equal(0.35f, Get<UISlider>("Windows/OptionsAudio/sldMicVol").alpha);
		Assert.False(Get<BoxCollider>("Windows/OptionsAudio/sldVoiceVol").enabled);
		Assert.True(Get<BoxCollider>("Windows/OptionsAudio/sldMusicVol").enabled);
	}

	[Fact]
	public void ControlsRebindAKeyAndKeepOptionsAfterARestart()
	{
		Run("open OptionsControls", "click Windows/OptionsControls/Controls/inpJump/btnKey");
		Assert.Equal("Press a key...", Text("Windows/OptionsControls/Controls/inpJump/lblValue"));
		// The first key pressed after clicking btnKey becomes the binding, and the prompt text is
		// replaced by the key name.
		Run("key F");
		Assert.Equal("F", Text("Windows/OptionsControls/Controls/inpJump/lblValue"));
		// After switching with btnJoystick, G is taken as the secondary binding and the following
		// H is ignored.
		Run("click Windows/OptionsControls/btnJoystick", "click Windows/OptionsControls/Controls/inpJump/btnKey", "key G", "key H");
		Run("click Windows/OptionsControls/cbxInvertMouse", "slide Windows/OptionsControls/sldMouseSensitivity 0.25");
		Assert.Equal("0.25", Text("Windows/OptionsControls/lblMouseSensitivityValue"));
		Run("click Windows/OptionsControls/btnOk");
		Restart();
		Run("open OptionsControls");
		Assert.Equal("F", Text("Windows/OptionsControls/Controls/inpJump/lblValue"));
		// Bindings[4] is the Jump entry whose secondary key was set to G.
		Assert.Equal(KeyCode.G, CustomInputs.Instance.Bindings[4].secondary);
		Assert.True(Get<UICheckbox>("Windows/OptionsControls/cbxInvertMouse").isChecked);
		Assert.Equal("0.25", Text("Windows/OptionsControls/lblMouseSensitivityValue"));
	}

	[Fact]
	public void NewGameStartSavesOptionsAndClosesOtherButtonsDoWhatTheySay()
	{
		Run("open NewGame", "click Windows/NewGame/Paging/btnNextPage");
		Assert.True(Scene.Find("Windows/NewGame/GameOptionsPanel/Page2").activeSelf);
		Assert.False(Scene.Find("Windows/NewGame/GameOptionsPanel/Page1").activeSelf);
		// Reset empties the password field, as the next assertion checks.
		Run("click Windows/NewGame/Paging/btnPreviousPage", "type Windows/NewGame/GameOptionsPanel/Page1/ServerPassword secret", "click Windows/NewGame/btnResetGameOptions");
		Assert.Equal("", Get<UIInput>("Windows/NewGame/GameOptionsPanel/Page1/ServerPassword").value);
		Run("type Windows/NewGame/GameOptionsPanel/Page1/ServerPassword pw2", "click Windows/NewGame/btnStart");
		// Start saves the typed password and the default survival game mode to GamePrefs.txt and
		// closes the window.
		Assert.Contains("ServerPassword=pw2", SavedPrefs);
		Assert.Contains("GameMode=GameModeSurvival", SavedPrefs);
		Assert.False(Scene.Find("Windows/NewGame").activeSelf);
		Run("open NewGame", "click Windows/NewGame/btnBack");
		Assert.True(GameManager.Instance.windowManager.IsWindowOpen("TitleMenu"));
		Assert.False(Scene.Find("Windows/NewGame").activeSelf);
	}

	[Fact]
	public void NewGameOpensTheMessageBoxWhenTheServerCannotStart()
	{
		// Occupies the server port plus three, so the server cannot open its socket when Start is
		// pressed.
		UnityEngine.Networking.NetworkTransport.AddHost(new UnityEngine.Networking.HostTopology(new UnityEngine.Networking.ConnectionConfig(), 1), GamePrefs.GetInt(EnumGamePrefs.ServerPort) + 3);
		Run("open NewGame", "click Windows/NewGame/btnStart");
		GUIWindowMessageBox box = (GUIWindowMessageBox)GameManager.Instance.windowManager.GetWindow(GUIWindowMessageBox.ID);
		Assert.True(GameManager.Instance.windowManager.IsWindowOpen(GUIWindowMessageBox.ID));
		// The failure reason is passed to the message box unchanged as its message.
		Assert.Equal("CreateSocketOrThreadFailure", box.message);
	}

	[Fact]
	public void TypingIntoAnOptionInputHandsItsValueToThePanel()
	{
		Run("open NewGame", "click Windows/NewGame/Paging/btnNextPage", "type Windows/NewGame/GameOptionsPanel/Page2/ServerPort 26000");
		// Typing into the page-2 port field writes the parsed number into ServerPort directly.
		Assert.Equal(26000, GamePrefs.GetInt(EnumGamePrefs.ServerPort));
	}

	[Fact]
	public void LanguagePickerSwitchesLanguageAndLocalizedLabelsFollow()
	{
		// The popup's items are filled during the first frame, which is why the test advances one
		// frame before reading them.
		Run("frames 1");
		Assert.Equal(new[] { "English", "Chinese" }, Get<UIPopupList>("Windows/TitleMenu/Panel1/popLanguage").items);
		Run("click Windows/TitleMenu/Panel1/popLanguage Chinese");
		// Switching the language updates already-visible labels through localization, with no
		// window reopen needed.
		Assert.Equal(("Chinese", "主菜单"), (Localization.language, Text("Windows/TitleMenu/Panel1/lblTitle")));
		Run("click Windows/TitleMenu/Panel1/popLanguage English");
		Assert.Equal("Main menu", Text("Windows/TitleMenu/Panel1/lblTitle"));
	}

	[Fact]
	public void PanelSwitchShowsTheNextPanelAndFadesTheCurrentOneOut()
	{
		Run("click Windows/TitleMenu/Panel1/btnNext");
		Assert.True(Scene.Find("Windows/TitleMenu/Panel2").activeSelf);
		// One command in, the old panel has started fading: its alpha is below 1 but not yet low.
		// After 30 frames it is deactivated.
		Assert.InRange(Get<UIPanel>("Windows/TitleMenu/Panel1").alpha, 0.9f, 0.99f);
		Run("frames 30");
		Assert.False(Scene.Find("Windows/TitleMenu/Panel1").activeSelf);
	}

	[Fact]
	public void BackgroundMusicFollowsFadeAndMusicPrefAndPausesAtZero()
	{
		AudioSource source = Get<AudioSource>("BackgroundMusic");
		Assert.True(source.loop && source.isPlaying);
		Run("frames 239");
		// After 239 frames the fade term reaches zero: 0.1 - 0.025 × 4 = 0. Scaled by the music
		// preference of 0.6, the volume is 0.
		Assert.Equal(0.6f * (0.1f - 0.025f * 4f), source.volume, 3);
		Run("frames 2");
		// At zero volume the source is paused rather than left playing silently. Switching to
		// GameStarted makes it play again.
		Assert.False(source.isPlaying);
		GameStats.Set(EnumGameStats.GameState, (int)GameState.GameStarted);
		Run("frames 10");
		Assert.True(source.isPlaying);
	}

	[Fact]
	public void GraphicsOpenShowsSavedPrefsAndOkWithoutChangesKeepsThem()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsViewDistance, 9);
		GamePrefs.Set(EnumGamePrefs.OptionsFieldOfView, 71);
		GamePrefs.Set(EnumGamePrefs.OptionsHudOpacity, 0.5f);
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		GamePrefs.Set(EnumGamePrefs.OptionsBloom, false);
		// The values are saved first so that SavedPrefs before and after Ok can be compared byte
		// for byte.
		GamePrefs.Instance.Save();
		string before = SavedPrefs;
		Run("open OptionsGraphics", "frames 1");
		const string g = "Windows/OptionsGraphics/";
		Assert.Equal(new[] { "1920x1080", "1600x900", "1280x720", "1024x768" }, Get<UIPopupList>(g + "popResolution").items);
		Assert.Equal(ColorCorrection_Favale.GetNumEffects(), Get<UIPopupList>(g + "popTonemapping").items.Count);
		// Graphics quality 4 shows the popup entry given here, not a named preset. HUD opacity 0.5
		// is shown as "50%".
		Assert.Equal(("9", "71", "50%", "自定义"), (Text(g + "lblViewDistance"), Text(g + "lblFOVValue"), Text(g + "HUDOptionsGroup/lblHudOpacityValue"), Get<UIPopupList>(g + "popGraphicsQuality").value));
		Run("click Windows/OptionsGraphics/btnOk");
		Assert.Equal(before, SavedPrefs);
		// Ok also stores the screen resolution width in PlayerPrefs, here 1024.
		Assert.Equal(1024, PlayerPrefs.GetInt("Screenmanager Resolution Width"));
	}

	[Fact]
	public void GraphicsPresetSetsItsPrefsAndTouchingASettingMarksCustom()
	{
		const string g = "Windows/OptionsGraphics/";
		Run("open OptionsGraphics", "click Windows/OptionsGraphics/popGraphicsQuality 最高");
		// Picking this preset sets quality 3, shadow distance 4 and LOD distance 1. The shadow
		// popup then shows the same preset label.
		Assert.Equal((3, 4, 1f), (GamePrefs.GetInt(EnumGamePrefs.OptionsGraphicsQuality), GamePrefs.GetInt(EnumGamePrefs.OptionsShadowDistance), GamePrefs.GetFloat(EnumGamePrefs.OptionsLODDistance)));
		Assert.Equal("最高", Get<UIPopupList>(g + "popShadows").value);
		Run("slide Windows/OptionsGraphics/sldChunkViewDistance 1", "slide Windows/OptionsGraphics/sldFOV 0");
		// Moving any single setting turns quality into 4. Slider ends map to view distance 11 and
		// FOV 50.
		Assert.Equal((4, "11", "50"), (GamePrefs.GetInt(EnumGamePrefs.OptionsGraphicsQuality), Text(g + "lblViewDistance"), Text(g + "lblFOVValue")));
		Run("slide Windows/OptionsGraphics/sldGOBackground 0.1", "click Windows/OptionsGraphics/popMotionBlur 关闭", "click Windows/OptionsGraphics/btnApply");
		// The background opacity slider value of 0.1 is raised to 0.25, both in the slider and in
		// XUi's global opacity.
		Assert.Equal((0.25f, 0.25f), (XUi.Instance.BackgroundGlobalOpacity, Get<UISlider>(g + "sldGOBackground").value));
		// Turning motion blur off reaches the camera's motion effect as quality level 0.
		Assert.Equal(0, Get<AmplifyMotionEffect>("Main Camera").QualityLevel);
		Assert.Contains("OptionsViewDistance=11", SavedPrefs);
		Assert.Contains("OptionsFieldOfView=50", SavedPrefs);
	}

	[Fact]
	public void ProfileListShowsTheSavedProfilesWithTheCurrentOneSelectedRowsSelectOnClickAndTheWheelScrolls()
	{
		Directory.CreateDirectory(UserData);
		using (FileStream fs = File.Create(Path.Combine(UserData, "Profiles.sdf")))
		{
			// Writes a profile store with Ann and Bob, where Bob is selected. The list marks the
			// selected row with "> ".
			SDF.SdfWriter.Write(fs, new System.Collections.Generic.Dictionary<string, SDF.SdfTag>
			{
				{ "selectedProfile", new SDF.SdfString("selectedProfile", "Bob") },
				{ "profile.Ann", new SDF.SdfBool("profile.Ann", true) },
				{ "profile.Bob", new SDF.SdfBool("profile.Bob", true) },
			});
		}
		const string L = "Windows/TitleMenu/Panel2/lstProfiles/";
		Run("click Windows/TitleMenu/Panel1/btnNext", "frames 1");
		Assert.Equal(("Ann", "> Bob"), (Text(L + "Item0"), Text(L + "Item1")));
		// Clicking a row selects that profile and moves the marker. A wheel step of 0.1 over the
		// list puts the scroll bar at 0.4.
		Run($"click {L}Item0", $"scroll {L}Item1 0.1");
		Assert.Equal(("> Ann", "Bob"), (Text(L + "Item0"), Text(L + "Item1")));
		Assert.Equal(0.4f, Get<UIScrollBar>("Windows/TitleMenu/Panel2/sbProfiles").value, 3);
	}
}
