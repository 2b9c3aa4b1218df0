/*
 * Tests drive the HUD and in-game windows through the host: each test issues text commands with
 * Run, advances frames with EngineLoop, and inspects scene objects, drawn GUI controls and
 * captured console output. The constructor builds the scene in the menu state and only then routes
 * Console.Out into a private log, so assertions on the log see nothing from startup. Dispose puts
 * the real console back. Some tests reset the engine loop and build the scene again to check what
 * survives a restart through saved preferences.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The editor windows, the text dialogs, the HUD opacity and the profiler, driven through the host's commands on the scene the host builds.</summary>
public class HudTests : EngineTest
{
	/// <summary>
	/// Collects console output from the end of the constructor onward. Tests search it for sound
	/// cues, messages and exceptions.
	/// </summary>
	private readonly StringWriter log = new StringWriter();

	/// <summary>
	/// Keeps the console writer that was active before the redirect, so Dispose can restore it.
	/// </summary>
	private readonly TextWriter console = Console.Out;

	/// <summary>
	/// Setup order matters: preferences load before the scene is built, and the skin index is
	/// stored before the first frame, where it is read.
	/// </summary>
	public HudTests()
	{
		GamePrefs.Instance.Load();
		GameStats.Set(EnumGameStats.GameState, (int)GameState.Menu);
		// Index 7 is beyond the available skins, so SkinIndexOutOfRangeFallsBackToTheFirstSkin
		// relies on this value.
		PlayerPrefs.SetInt("skin.index", 7);
		Scene.Build();
		EngineLoop.Frame();
		// The redirect comes after the first frame, so the log holds no startup output.
		Console.SetOut(log);
	}

	public override void Dispose()
	{
		// Console.Out is restored before the base teardown, so later tests and the runner write to
		// the real console again.
		Console.SetOut(console);
		base.Dispose();
	}

	/// <summary>
	/// Flattens the controls drawn for one window into strings of the form "kind text", for example
	/// "button X", in drawing order, so whole windows can be compared as arrays.
	/// </summary>
	private static string[] Drawn(string window) => GUI.Controls.Where(c => c.Window == window).Select(c => c.Kind + " " + c.Text).ToArray();

	[Fact]
	public void EntityEditorTurnsTheZombieSetsHealthNeverBelowOneAndDeletesIt()
	{
		EntityAlive zombie = Scene.Find("Zombie").GetComponent<EntityAlive>();
		Run("edit Zombie");
		// A fresh zombie shows yaw "0.0" and health "100" before any slider moves.
		Assert.Equal(("Zombie", "0.0", "100"), (Text("Windows/EditEntity/lblEntityName"), Text("Windows/EditEntity/lblYawDegree"), Text("Windows/EditEntity/lblHealthValue")));
		// The slider range maps to a full turn: 0.25 × 360 = 90 degrees. Health slider position 0
		// would give zero health, but the editor clamps it to 1.
		Run("slide Windows/EditEntity/sldYaw 0.25", "slide Windows/EditEntity/sldHealth 0");
		Assert.Equal((90f, "90.0", 1, "1"), (zombie.rotation.y, Text("Windows/EditEntity/lblYawDegree"), zombie.Health, Text("Windows/EditEntity/lblHealthValue")));
		Run("click Windows/EditEntity/btnDeleteEntity");
		Assert.Null(Scene.Find("Zombie"));
		Assert.False(Scene.Find("Windows/EditEntity").activeSelf);
	}

	[Fact]
	public void SkinIndexOutOfRangeFallsBackToTheFirstSkin()
	{
		// With the out-of-range index from the constructor, only the first of the three skins gets
		// Point filtering. The others stay Bilinear.
		Assert.Equal(new[] { FilterMode.Point, FilterMode.Bilinear, FilterMode.Bilinear }, Resources.LoadAll("Skins", typeof(Texture2D)).Select(t => ((Texture)t).filterMode));
	}

	[Fact]
	public void NegativeSavedSkinIndexIsOutOfRangeToo()
	{
		// The prefs are saved and the loop reset so that the rebuilt scene reads -1 at startup,
		// just as it read 7 in the constructor.
		PlayerPrefs.SetInt("skin.index", -1);
		PlayerPrefs.Save();
		EngineLoop.Reset();
		Scene.Build();
		EngineLoop.Frame();
		Assert.Equal(FilterMode.Point, ((Texture)Resources.LoadAll("Skins", typeof(Texture2D))[0]).filterMode);
	}

	[Fact]
	public void OpeningTheEntityEditorKeepsTheEntitysHealth()
	{
		EntityAlive zombie = Scene.Find("Zombie").GetComponent<EntityAlive>();
		// MaxHealth is raised above 101 so the health value lies inside the editor's range.
		// Opening the editor must then show it unchanged rather than reset it to a default.
		zombie.MaxHealth = 200;
		zombie.Health = 101;
		Run("edit Zombie");
		Assert.Equal((101, "101"), (zombie.Health, Text("Windows/EditEntity/lblHealthValue")));
	}

	[Fact]
	public void TileEntityAndTextDialogsShowTheirTextAndOkClosesThem()
	{
		Run("open GUIWindowEditTileEntity", "open GUIWindowTextInfo");
		// The tile-entity window draws only its button. The text window draws a label holding the
		// full Notes.txt content, then the same button.
		Assert.Equal(new[] { "button 确定" }, Drawn("GUIWindowEditTileEntity"));
		Assert.Equal(new[] { "label " + File.ReadAllText(Path.Combine(Application.dataPath, "Notes.txt")), "button 确定" }, Drawn("GUIWindowTextInfo"));
		// Each press closes one dialog, so two presses leave no controls drawn at all.
		Run("press 确定", "press 确定");
		Assert.Empty(GUI.Controls);
		Assert.Contains("Notes read", log.ToString());
	}

	[Fact]
	public void BackgroundOpacityOptionSetsTheHudSpritesAlpha()
	{
		Run("open OptionsGraphics", "slide Windows/OptionsGraphics/sldGOBackground 0.3", "click Windows/OptionsGraphics/btnOk");
		// Both sprites of the focus health bar take the slider value directly as their alpha.
		Assert.Equal(new[] { 0.3f, 0.3f }, new[] { "sprPerc", "BG" }.Select(n => Scene.Find("HUD/FocusHealth/" + n).GetComponent<UISprite>().alpha));
		// The next start takes the saved opacity without the options window.
		EngineLoop.Reset();
		GamePrefs.Instance.Load();
		Scene.Build();
		EngineLoop.Frame();
		Assert.Equal(new[] { 0.3f, 0.3f }, new[] { "sprPerc", "BG" }.Select(n => Scene.Find("HUD/FocusHealth/" + n).GetComponent<UISprite>().alpha));
	}

	[Fact]
	public void ProfilerTableListsTheNetworkBlockSortedByTimeAndSaveWritesTheResultFiles()
	{
		// An empty password lets the connect below succeed, so the network receive callback runs
		// and appears in the profiler table.
		Steam.Network.StartServers("");
		Run("open ConnectToServer", "type Windows/ConnectToServer/PanelLeft/PanelBottom/edtIP 127.0.0.1", "click Windows/ConnectToServer/PanelLeft/PanelBottom/btnConnect", "frames 2");
		// The 200 ms sleep makes "Slow" the most expensive block, so it sorts to the first row.
		using (ProfilerUsingFactory.Profile("Slow"))
		{
			System.Threading.Thread.Sleep(200);
		}
		Run("profiler on");
		// Table rows are white controls at y of 60 or more, which excludes the header. The column
		// at x = 780 holds percentages such as "12.5%".
		GUI.Control[] rows = GUI.Controls.Where(c => c.Position?.y >= 60 && c.Color == Color.white).ToArray();
		Assert.Contains("NetRecvCallb", rows.Select(c => c.Text));
		float[] percs = rows.Where(c => c.Position?.x == 780).Select(c => float.Parse(c.Text.TrimEnd('%'))).ToArray();
		// The percentages must already be in descending order of time.
		Assert.Equal(percs.OrderByDescending(p => p), percs);
		Assert.Equal("Slow", rows[0].Text);
		// Saving writes three files to the temp path: a total table with "| name |" rows, a sliced
		// CSV with "name;count" fields, and an object count CSV.
		Run("profiler save");
		string temp = Utils.GetApplicationTempPath();
		Assert.Contains(" NetRecvCallb |", File.ReadAllText(Directory.GetFiles(temp, "profiling_*_total.txt").Single()));
		Assert.Contains(";Slow;1;", File.ReadAllText(Directory.GetFiles(temp, "profiling_*_sliced.csv").Single()));
		Assert.Single(Directory.GetFiles(temp, "objectcount_*.csv"));
	}

	/// <summary>
	/// Looks up one sprite under HUD/LifeStats by name.
	/// </summary>
	private static UISprite Bar(string name) => Scene.Find("HUD/LifeStats/" + name).GetComponent<UISprite>();

	[Fact]
	public void LifeBarsFollowThePlayersStatsAndTheWellnessBarShrinksGlowsAndSounds()
	{
		// 600 frames give the new player time to reach full stats. A full bar has fillAmount 1.01,
		// not 1.
		Run("open NewGame", "click Windows/NewGame/btnStart", "frames 600");
		Assert.Equal(new[] { 1.01f, 1.01f, 1.01f, 1.01f }, new[] { "Food", "Water", "Stamina", "Health" }.Select(n => (float)Math.Round(Bar(n).fillAmount, 3)));
		Assert.Equal((256, 0f), (Bar("Health").height, Bar("StaminaBackingGlow").alpha));
		// Lowering wellness plays the wellness_decrease cue, which reaches the captured log.
		Run("stat Food 50", "stat Wellness 50");
		Assert.Contains("Sound Misc/wellness_decrease", log.ToString());
		Run("frames 30");
		Assert.True(Bar("StaminaBackingGlow").alpha > 0.9f);
		// After 570 more frames Food shows 0.505, half of the full 1.01. The health bar and
		// stamina backing have shrunk from 256 to 135.
		Run("frames 570");
		Assert.Equal((0.505f, 135, 135), ((float)Math.Round(Bar("Food").fillAmount, 3), Bar("Health").height, Bar("StaminaBacking").height));
	}

	[Fact]
	public void BuffIconShowsItsTextOnHoverThenFadesAndGoes()
	{
		// The 60 frames let the buff run one second before hovering, hence "剩余: 119" out of 120.
		Run("open NewGame", "click Windows/NewGame/btnStart", "buff wellFed", "frames 60", "hover HUD/Buffs/Buff0/Icon on");
		Assert.Equal("饱食", Text("HUD/InfoPopup/Window/lblHeader"));
		Assert.Equal("持续: 120 秒\n剩余: 119 秒\n[e9db68]状态[-]\n生命: [e9db68]1每 10 秒 60 秒点.[-]\n[e9db68]时间剩余: 59 秒[-]\n耐力: 增加 [e9db68]10%.[-]\n吃得很饱。\n", Text("HUD/InfoPopup/Window/lblContent"));
		// Once 1200 frames pass, the buff has expired: its icon is destroyed and the hover popup
		// is hidden.
		Run("frames 1200");
		Assert.Null(Scene.Find("HUD/Buffs/Buff0/Icon"));
		Assert.False(Scene.Find("HUD/InfoPopup/Window").activeSelf);
		// A second game start must rebuild the buff icon and popup. Returning to the title menu
		// must then log no exception.
		Run("open TitleMenu", "open NewGame", "click Windows/NewGame/btnStart", "buff wellFed", "hover HUD/Buffs/Buff0/Icon on");
		Assert.True(Scene.Find("HUD/InfoPopup/Window").activeSelf);
		Run("open TitleMenu");
		Assert.DoesNotContain("Exception", log.ToString());
	}
}
