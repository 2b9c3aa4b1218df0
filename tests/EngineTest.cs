using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each engine test starts from an empty scene, a fresh clock and its own user-data folder.</summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string UserData = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		EngineLoop.Reset();
		EngineLoop.SetUserDataPath(UserData);
	}

	/// <summary>Types each line into the host, as the start reads them.</summary>
	protected static void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			Program.Run(line);
		}
	}

	/// <summary>A new start of the program: the saved settings read again, the menu state, empty hands, the scene built and its first frame run.</summary>
	protected static void NewStart()
	{
		GamePrefs.Instance.Load();
		GameStats.Set(EnumGameStats.GameState, (int)GameState.Menu);
		CraftingCommands.Hand = ItemStack.Empty.Clone();
		NGuiDragAndDropItemRoot.item = null;
		Scene.Build();
		EngineLoop.Frame();
	}

	/// <summary>A new start, then a new game with the world seed, as New Game's Start does; returns its world.</summary>
	protected static World StartGame(string worldSeed)
	{
		NewStart();
		Run("open NewGame", "type Windows/NewGame/GameOptionsPanel/Page1/WorldGenSeed " + worldSeed, "click Windows/NewGame/btnStart");
		return GameManager.Instance.World;
	}

	protected static string Text(string path)
	{
		return Scene.Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>What slot i of an inventory grid's page shows.</summary>
	protected static string Slot(string grid, int i)
	{
		return Text(grid + "/GridPanel/UIGrid/Slot" + i);
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		if (Directory.Exists(UserData))
		{
			Directory.Delete(UserData, true);
		}
	}
}
