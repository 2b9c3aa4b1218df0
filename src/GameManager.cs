using System;
using UnityEngine;

/// <summary>
/// The game's root object: it holds the window manager and the loaded world. At start it makes a
/// window for each NGUI window of the scene, and the message box, and opens the title menu.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager>
{
	public static bool IsDedicatedServer;

	public World World;

	/// <summary>The tile entities a player has open, by position; no other player may open them.</summary>
	public readonly System.Collections.Generic.HashSet<Vector3i> lockedTileEntities = new System.Collections.Generic.HashSet<Vector3i>();

	public GUIWindowManager windowManager;

	public delegate void OnWorldChangedEvent(World _world);

	/// <summary>Told of the new world when a game starts, and of null when it ends.</summary>
	public event OnWorldChangedEvent OnWorldChanged;

	private bool bPauseWindowEffects;

	/// <summary>Debug: the profiler's table is drawn over the screen while set.</summary>
	public bool bShowProfiler;

	protected override void Awake()
	{
		base.Awake();
		windowManager = GetComponent<GUIWindowManager>();
		WorldStaticData.Init();
		BuffManager.Load();
	}

	protected void OnEnable()
	{
		Steam.Network.ServerStartedEv += StartGame;
	}

	protected void OnDisable()
	{
		Steam.Network.ServerStartedEv -= StartGame;
	}

	/// <summary>Once the own server runs (New Game's Start), the game starts: the world with the local player, the world generator's cells around them, and the in-game state.</summary>
	private void StartGame()
	{
		World = new World();
		RandomWorldGenerator.StartNewGame(GamePrefs.GetString(EnumGamePrefs.WorldGenSeed), World.GetLocalPlayer().GetPosition());
		GameTimer.Instance.ticks = 0;
		CraftingManager.AlreadyCraftedList.Clear();
		GameStats.Set(EnumGameStats.CraftTimer, GamePrefs.GetInt(EnumGamePrefs.CraftTimer));
		GameStats.Set(EnumGameStats.GameState, (int)GameState.GameStarted);
		windowManager.Close(EnumNGUIWindow.TitleMenu.ToString());
		OnWorldChanged?.Invoke(World);
	}

	/// <summary>The player opens a loot container: it is locked for them, and the loot window shows it.</summary>
	public void lootContainerOpened(TileEntityLootContainer _te)
	{
		lockedTileEntities.Add(_te.ToWorldPos());
		XUiC_LootWindow lootWindow = (XUiC_LootWindow)XUi.Instance.FindWindowGroupByName("looting").GetChildByType<XUiC_LootWindow>();
		lootWindow.SetTileEntityChest(LootContainer.lootList[_te.lootListIndex].Name, _te);
		windowManager.Open("looting", false, false);
		lootWindow.OpenContainer();
	}

	/// <summary>The server frees the tile entity at _pos for other players.</summary>
	public void TEUnlockServer(int _clrIdx, Vector3i _pos, int _entityId)
	{
		lockedTileEntities.Remove(_pos);
		Log.Out("TEUnlockServer: {0} by entity {1}", _pos, _entityId);
	}

	/// <summary>The game ends when the player goes back to the title menu: no world (nor its generator), the menu state, the in-game windows closed.</summary>
	private void EndGame()
	{
		windowManager.Close(GUIWindowForge.ID);
		foreach (XUiWindowGroup group in XUi.Instance.WindowGroups)
		{
			windowManager.Close(group);
		}
		World.Cleanup();
		World = null;
		RandomWorldGenerator.Instance = null;
		GameStats.Set(EnumGameStats.GameState, (int)GameState.Menu);
		OnWorldChanged?.Invoke(null);
		foreach (EnumNGUIWindow window in new[] { EnumNGUIWindow.Crafting, EnumNGUIWindow.Bag, EnumNGUIWindow.Toolbelt, EnumNGUIWindow.Campfire })
		{
			windowManager.Close(window.ToString());
		}
		NGUIWindowManager.Instance.Close(EnumNGUIWindow.ContextMenu);
	}

	protected void Update()
	{
		if (World != null && windowManager.IsWindowOpen(EnumNGUIWindow.TitleMenu.ToString()))
		{
			EndGame();
		}
		else if (World != null)
		{
			GameTimer.Instance.Advance(Time.deltaTime);
		}
	}

	/// <summary>
	/// The player asks the server for the tile entity at the position, to use it alone; the server
	/// here is this program's own and grants it, and the forge's window opens on it.
	/// </summary>
	public void TELockServer(int _clrIdx, Vector3i _pos, int _entityId)
	{
		lockedTileEntities.Add(_pos);
		GUIWindowForge window = (GUIWindowForge)windowManager.GetWindow(GUIWindowForge.ID);
		window.SetTileEntityForge((TileEntityForge)World.GetTileEntity(_clrIdx, _pos));
		windowManager.Open(window, false, false);
	}

	/// <summary>Shows the text in the tooltip.</summary>
	public void ShowTooltip(string _text)
	{
		NGuiTooltip.ShowText(_text);
	}

	/// <summary>Drops the stack into the world at the position (spread by _randomOffset); it lies there _lifetime seconds. Items on the ground are not here, so it goes to the log.</summary>
	public void ItemDropServer(ItemStack _itemStack, Vector3 _pos, Vector3 _randomOffset, int _entityId, float _lifetime)
	{
		Log.Out("ItemDropServer: {0} at {1} by entity {2}, for {3} s", _itemStack, _pos, _entityId, _lifetime);
	}

	protected void Start()
	{
		foreach (Transform t in NGUIWindowManager.Instance.transform)
		{
			if (Enum.TryParse(t.name, out EnumNGUIWindow window))
			{
				windowManager.Add(new GUIWindowNGUI(window));
			}
		}
		windowManager.Add(new GUIWindowMessageBox());
		windowManager.Add(new GUIWindowEditEntity());
		windowManager.Add(new GUIWindowEditPlayer());
		windowManager.Add(new GUIWindowEditTileEntity(this));
		windowManager.Add(new GUIWindowForge(this));
		windowManager.Open(EnumNGUIWindow.TitleMenu.ToString(), false, true);
	}

	/// <summary>Turns the effects behind a pause window (blur) on or off.</summary>
	public void SetPauseWindowEffects(bool _bOn)
	{
		bPauseWindowEffects = _bOn;
	}

	protected void OnGUI()
	{
		if (bShowProfiler)
		{
			ProfilerDisplay.DebugOnGUI();
		}
	}

	/// <summary>Debug: writes the profiler's results (overall and the current slice) and the object counts to the temp folder.</summary>
	public void SaveProfilerResults()
	{
		ProfilerResultsWriter.SaveProfilerOverallResults();
		ProfilerResultsWriter.SaveProfilerCurrentResults();
		ProfilerResultsWriter.SaveObjectCounts();
	}
}
