using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// The profiler: each profiled block adds its time to the entry of its name. It starts with the
/// program and nothing resets it, so "since reset" is since the program started.
/// </summary>
public static class ProfilerTFP
{
	/// <summary>The times of one block name; the histogram counts calls under 1, 10, 100 µs, 1, 10, 20, 50, 100 ms, 1 s and over.</summary>
	public class ProfilerEntry
	{
		public string Name;
		public long InvocationCount;
		public double Sec_Min;
		public double Sec_Max;
		public double Sec_Avg;
		public double Sec_Total;
		public long MicroSec_Total;
		public long MicroSec_Avg;
		public long MicroSec_Last;
		public long MicroSec_Max;
		public long[] Histogram = new long[10];
	}

	private static readonly long[] histogramBounds = { 1, 10, 100, 1000, 10000, 20000, 50000, 100000, 1000000 };

	private static readonly Dictionary<string, ProfilerEntry> entries = new Dictionary<string, ProfilerEntry>();

	public static long ElapsedMicrosecondsSinceReset
	{
		get
		{
			return (long)(DateTime.Now - Process.GetCurrentProcess().StartTime).TotalMicroseconds;
		}
	}

	public static int ElapsedFramesSinceReset
	{
		get
		{
			return Time.frameCount;
		}
	}

	/// <summary>Adds one call of the block _name that took _microSec.</summary>
	public static void Add(string _name, long _microSec)
	{
		if (!entries.TryGetValue(_name, out ProfilerEntry e))
		{
			e = new ProfilerEntry { Name = _name, MicroSec_Max = _microSec, Sec_Min = _microSec / 1e6 };
			entries[_name] = e;
		}
		e.InvocationCount++;
		e.MicroSec_Last = _microSec;
		e.MicroSec_Total += _microSec;
		e.MicroSec_Max = Math.Max(e.MicroSec_Max, _microSec);
		e.MicroSec_Avg = e.MicroSec_Total / e.InvocationCount;
		e.Sec_Min = Math.Min(e.Sec_Min, _microSec / 1e6);
		e.Sec_Max = e.MicroSec_Max / 1e6;
		e.Sec_Total = e.MicroSec_Total / 1e6;
		e.Sec_Avg = e.Sec_Total / e.InvocationCount;
		int bin = Array.FindIndex(histogramBounds, b => _microSec < b);
		e.Histogram[bin < 0 ? 9 : bin]++;
	}

	public static List<ProfilerEntry> GetProfilesTotal()
	{
		return new List<ProfilerEntry>(entries.Values);
	}

	public static List<ProfilerEntry> GetProfilesReset()
	{
		return new List<ProfilerEntry>(entries.Values);
	}
}
