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
