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

	public GUIWindowManager windowManager;

	public delegate void OnWorldChangedEvent(World _world);

	/// <summary>Told of the new world when a game starts, and of null when it ends.</summary>
	public event OnWorldChangedEvent OnWorldChanged;

	private bool bPauseWindowEffects;

	protected override void Awake()
	{
		base.Awake();
		windowManager = GetComponent<GUIWindowManager>();
		WorldStaticData.Init();
	}

	protected void OnEnable()
	{
		Steam.Network.ServerStartedEv += StartGame;
	}

	protected void OnDisable()
	{
		Steam.Network.ServerStartedEv -= StartGame;
	}

	/// <summary>Once the own server runs (New Game's Start), the game starts: the world with the local player, and the in-game state.</summary>
	private void StartGame()
	{
		World = new World();
		GameTimer.Instance.ticks = 0;
		CraftingManager.AlreadyCraftedList.Clear();
		GameStats.Set(EnumGameStats.CraftTimer, GamePrefs.GetInt(EnumGamePrefs.CraftTimer));
		GameStats.Set(EnumGameStats.GameState, (int)GameState.GameStarted);
		windowManager.Close(EnumNGUIWindow.TitleMenu.ToString());
		OnWorldChanged?.Invoke(World);
	}

	/// <summary>The game ends when the player goes back to the title menu: no world, the menu state, the in-game windows closed.</summary>
	private void EndGame()
	{
		World.Cleanup();
		World = null;
		GameStats.Set(EnumGameStats.GameState, (int)GameState.Menu);
		OnWorldChanged?.Invoke(null);
		foreach (EnumNGUIWindow window in new[] { EnumNGUIWindow.Crafting, EnumNGUIWindow.Bag, EnumNGUIWindow.Toolbelt })
		{
			windowManager.Close(window.ToString());
		}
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
		windowManager.Open(EnumNGUIWindow.TitleMenu.ToString(), false, true);
	}

	/// <summary>Turns the effects behind a pause window (blur) on or off.</summary>
	public void SetPauseWindowEffects(bool _bOn)
	{
		bPauseWindowEffects = _bOn;
	}
}
