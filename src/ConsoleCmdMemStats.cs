using System;
using System.Diagnostics;
using UnityEngine;

/// <summary>The console's memory statistics: one line with the game time, the managed heap and the process memory.</summary>
public static class ConsoleCmdMemStats
{
	/// <summary>The statistics line; _bDoGc collects garbage first, so the heap shows live objects only.</summary>
	public static string GetStats(bool _bDoGc, GameManager _gm)
	{
		return string.Format("Time: {0:0.00}m Heap: {1:0.0}MB RSS: {2:0.0}MB", Time.time / 60f, GC.GetTotalMemory(_bDoGc) / 1048576.0, Process.GetCurrentProcess().WorkingSet64 / 1048576.0);
	}
}
