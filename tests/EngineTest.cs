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

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		if (Directory.Exists(UserData))
		{
			Directory.Delete(UserData, true);
		}
	}
}
