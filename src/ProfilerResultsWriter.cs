/*
 * Writes profiler timing tables to the application temp folder, both as an aligned text table and
 * as a semicolon-separated CSV, and separately dumps per-type instance counters found by
 * reflection. The two public save methods differ only in the entries and elapsed time they hand to
 * SaveToFile. Zero elapsed time gives a whole-run snapshot sorted by name that overwrites the
 * _total files. A positive elapsed time gives a slice sorted by cost that is appended to the
 * _sliced files with a timestamp and percentage column. SaveToFile builds both outputs in memory
 * through the header and entry writers, then EmitToFile writes each one in a single call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

/**
 * A utility class to write profiling results to disk.
 */
public static class ProfilerResultsWriter
{
	/// <summary>
	/// Column widths in characters for the text table; the name column is sized from the longest
	/// entry name instead.
	/// </summary>
	private const int NAME_COLUMN_WIDTH = 9;
	private const int INT_COLUMN_WIDTH = 9;
	private const int MSEC_COLUMN_WIDTH = 9;
	private const int COUNT_COLUMN_WIDTH = 9;
	private const int LONG_COLUMN_WIDTH = 10;
	/// <summary>
	/// The percentage header pads to this minus 4, i.e. 5 characters, matching
	/// HISTOGRAM_COLUMN_WIDTH used for the percentage value itself.
	/// </summary>
	private const int PERCENTAGE_COLUMN_WIDTH = 9;
	private const int HISTOGRAM_COLUMN_WIDTH = 5;

	/// <summary>
	/// Evaluated once at type initialization, so every save in one run shares this stamp and
	/// successive slices land in the same files.
	/// </summary>
	private static readonly string TIME_NOW = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");

	/// <summary>
	/// Both bases are the same path; EmitToFile adds the _sliced or _total suffix and the
	/// extension.
	/// </summary>
	private static readonly string BASE_FILENAME_TXT =
		string.Format("{0}/profiling_{1}", Utils.GetApplicationTempPath(), TIME_NOW);
	private static readonly string BASE_FILENAME_CSV =
		string.Format("{0}/profiling_{1}", Utils.GetApplicationTempPath(), TIME_NOW);

	/// <summary>
	/// Ten slots, one per histogram bucket; the bucket labels and the counts both go through it so
	/// they line up.
	/// </summary>
	private static readonly string FORMAT = " {0,6} {1,6} {2,6} {3,6} {4,6} {5,6} {6,6} {7,5} {8,5} {9,4}";
	private static readonly string FORMAT_CSV = "{0};{1};{2};{3};{4};{5};{6};{7};{8};{9}";

	/// <summary>
	/// Calls to this method are removed at compile time unless PROFILE is defined where it is
	/// called.
	/// </summary>
	[Conditional("PROFILE")]
	public static void SaveProfilerOverallResults()
	{
		SaveToFile(ProfilerTFP.GetProfilesTotal(), 0);
	}

	[Conditional("PROFILE")]
	public static void SaveProfilerCurrentResults()
	{
		// An elapsed value of zero or less makes SaveToFile treat this exactly like the overall
		// save, including writing to the _total files.
		SaveToFile(ProfilerTFP.GetProfilesReset(), ProfilerTFP.ElapsedMicrosecondsSinceReset);
	}

	private static void SaveToFile(List<ProfilerTFP.ProfilerEntry> entries, long totalCheckTime)
	{
		List<ProfilerTFP.ProfilerEntry> sorted;

		// Slices list the costliest entries first; the overall snapshot is alphabetical so it can
		// be compared between runs.
		if (totalCheckTime > 0)
		{
			sorted = entries.OrderByDescending(x => x.MicroSec_Total).ToList();
		}
		else
		{
			sorted = entries.OrderBy(x => x.Name).ToList();
		}
		
		// With no entries this stays 0 and the name column is empty but still bordered.
		int maxNameLength = 0;
		
		foreach (ProfilerTFP.ProfilerEntry entry in sorted)
		{
			if (entry.Name.Length > maxNameLength)
			{
				maxNameLength = entry.Name.Length;
			}
		}

		// A null time tells every writer below that this is the overall snapshot, so the time
		// header and time columns are left out.
		string time = totalCheckTime <= 0 ? null : DateTime.Now.ToString("s");

		StringBuilder builder = new StringBuilder();
		StringBuilder builderCsv = new StringBuilder();

		// The text header is repeated for every slice, unlike the CSV header.
		WriteTxtHeader(builder, time, totalCheckTime, maxNameLength);

		// Only write the header once for the sliced file. This block will execute if we are writing
		// the overall results, or if this is the first section of the sliced results.
		if (totalCheckTime == 0 || !File.Exists(string.Format("{0}_{1}.{2}", BASE_FILENAME_CSV, "sliced", "csv")))
		{
			WriteCsvHeader(builderCsv, time, totalCheckTime);
		}
		
		foreach (ProfilerTFP.ProfilerEntry entry in sorted)
		{
			WriteTxtEntries(builder, entry, time, totalCheckTime, maxNameLength);
			WriteCsvEntries(builderCsv, entry, time, totalCheckTime);
		}

		// Blank line separates one slice's table from the next in the appended text file.
		builder.AppendLine();

		EmitToFile(builder, BASE_FILENAME_TXT, "txt", totalCheckTime > 0);
		EmitToFile(builderCsv, BASE_FILENAME_CSV, "csv", totalCheckTime > 0);
	}

	private static void WriteTxtHeader(StringBuilder builder, string time, long totalCheckTime, int maxNameLength)
	{
		if (time != null)
		{
			// For example 2500000 µs over 150 frames prints "(2500.000 ms, 150 frames)".
			builder.AppendFormat("{0} ({1:0.000} ms, {2} frames){3}",
				time, (totalCheckTime / 1000f), ProfilerTFP.ElapsedFramesSinceReset, Environment.NewLine);
			builder.AppendFormat("{0}{1}", ConsoleCmdMemStats.GetStats(false, GameManager.Instance), Environment.NewLine);
		}

		builder.AppendFormat(" {0} |", "Name".PadRight(maxNameLength));
		builder.AppendFormat(" {0} |", "Count".PadRight(COUNT_COLUMN_WIDTH));
		builder.AppendFormat(" {0} |", "Min (ms)".PadRight(MSEC_COLUMN_WIDTH));
		builder.AppendFormat(" {0} |", "Max (ms)".PadRight(MSEC_COLUMN_WIDTH));
		builder.AppendFormat(" {0} |", "Avg (ms)".PadRight(MSEC_COLUMN_WIDTH));
		builder.AppendFormat(" {0} |", "ApF (ms)".PadRight(MSEC_COLUMN_WIDTH));
		builder.AppendFormat(" {0} |", "Total (ms)".PadRight(LONG_COLUMN_WIDTH));
		if (totalCheckTime > 0)
		{
			builder.AppendFormat(" {0} |", "%".PadRight(PERCENTAGE_COLUMN_WIDTH - 4));
		}
		builder.AppendFormat(" {0}", "Histogram");
		builder.AppendLine();

		builder.AppendFormat(" {0} |", string.Empty.PadRight(maxNameLength));
		builder.AppendFormat(" {0} |", string.Empty.PadRight(COUNT_COLUMN_WIDTH));
		builder.AppendFormat(" {0} |", string.Empty.PadRight(MSEC_COLUMN_WIDTH));
		builder.AppendFormat(" {0} |", string.Empty.PadRight(MSEC_COLUMN_WIDTH));
		builder.AppendFormat(" {0} |", string.Empty.PadRight(MSEC_COLUMN_WIDTH));
		builder.AppendFormat(" {0} |", string.Empty.PadRight(MSEC_COLUMN_WIDTH));
		builder.AppendFormat(" {0} |", string.Empty.PadRight(LONG_COLUMN_WIDTH));
		if (totalCheckTime > 0)
		{
			builder.AppendFormat(" {0} |", string.Empty.PadRight(PERCENTAGE_COLUMN_WIDTH - 4));
		}
		// Labels for the ten histogram buckets, from under 1 µs up to over 1 s.
		builder.AppendFormat(FORMAT, "<1 µs", "<10", "<100", "<1 ms", "<10", "<20", "<50", "<100", "<1 s", ">1 s");
		builder.AppendLine();

		builder.AppendFormat("-{0}-+", new string('-', maxNameLength));
		builder.AppendFormat("-{0}-+", new string('-', COUNT_COLUMN_WIDTH));
		builder.AppendFormat("-{0}-+", new string('-', MSEC_COLUMN_WIDTH));
		builder.AppendFormat("-{0}-+", new string('-', MSEC_COLUMN_WIDTH));
		builder.AppendFormat("-{0}-+", new string('-', MSEC_COLUMN_WIDTH));
		builder.AppendFormat("-{0}-+", new string('-', MSEC_COLUMN_WIDTH));
		builder.AppendFormat("-{0}-+", new string('-', LONG_COLUMN_WIDTH));
		if (totalCheckTime > 0)
		{
			builder.AppendFormat("-{0}-+", new string('-', PERCENTAGE_COLUMN_WIDTH - 4));
		}
		builder.AppendFormat("-{0}-", new string('-', FORMAT.Length));
		builder.AppendLine();
	}

	private static void WriteCsvHeader(StringBuilder builder, string time, long totalCheckTime)
	{
		if (time != null)
		{
			// Only slice rows carry time columns, matching WriteCsvEntries.
			builder.Append("Time;Elapsed;");
		}
		builder.Append("Name;");
		builder.Append("Count;");
		builder.Append("Min (ms);");
		builder.Append("Max (ms);");
		builder.Append("Avg (ms);");
		builder.Append("Avg per Frame (ms);");
		builder.Append("Total (ms);");
		if (totalCheckTime > 0)
		{
			builder.Append("%;");
		}
		builder.AppendFormat(FORMAT_CSV, "<1u", "<10u", "<100u", "<1m", "<10m", "<20m", "<50m", "<100m", "<1s", ">1s");
		builder.AppendLine();
	}

	private static void WriteTxtEntries(StringBuilder builder, ProfilerTFP.ProfilerEntry etf, string time,
		long totalCheckTime, int maxNameLength)
	{
		builder.AppendFormat(" {0} |", etf.Name.PadRight(maxNameLength));
		builder.AppendFormat(" {0," + INT_COLUMN_WIDTH + "} |", etf.InvocationCount);
		builder.AppendFormat(" {0," + MSEC_COLUMN_WIDTH + ":0.000} |", etf.Sec_Min * 1000d);
		builder.AppendFormat(" {0," + MSEC_COLUMN_WIDTH + ":0.000} |", etf.Sec_Max * 1000d);
		builder.AppendFormat(" {0," + MSEC_COLUMN_WIDTH + ":0.000} |", etf.Sec_Avg * 1000d);
		// Per-frame average, e.g. 0.5 s total over 100 frames gives 5.000 ms; zero frames yields
		// Infinity or NaN from double division rather than an exception.
		builder.AppendFormat(" {0," + MSEC_COLUMN_WIDTH + ":0.000} |", (etf.Sec_Total * 1000d) / ProfilerTFP.ElapsedFramesSinceReset);
		builder.AppendFormat(" {0," + LONG_COLUMN_WIDTH + ":0.000} |", etf.Sec_Total * 1000d);
		if (totalCheckTime > 0)
		{
			// Share of the slice, e.g. 250000 µs of 1000000 µs gives 250000 * 100 / 1000000 =
			// 25.00.
			builder.AppendFormat(" {0," + HISTOGRAM_COLUMN_WIDTH + ":00.00} |", etf.MicroSec_Total * 100f / totalCheckTime);
		}
			
		// Histogram must hold at least ten counts.
		builder.AppendFormat(FORMAT,
			etf.Histogram[0], etf.Histogram[1], etf.Histogram[2], etf.Histogram[3], etf.Histogram[4],
			etf.Histogram[5], etf.Histogram[6], etf.Histogram[7], etf.Histogram[8], etf.Histogram[9]);
		
		builder.AppendLine();
	}

	private static void WriteCsvEntries(StringBuilder builder, ProfilerTFP.ProfilerEntry etf, string time,
		long totalCheckTime)
	{
		if (time != null)
		{
			// Time and elapsed milliseconds repeat on every row so rows from different slices stay
			// distinguishable in the one appended file.
			builder.AppendFormat("{0};{1:0.000};", time, (totalCheckTime) / 1000f);
		}
		builder.AppendFormat("{0};", etf.Name);
		builder.AppendFormat("{0};", etf.InvocationCount);
		builder.AppendFormat("{0:0.000};", etf.Sec_Min * 1000d);
		builder.AppendFormat("{0:0.000};", etf.Sec_Max * 1000d);
		builder.AppendFormat("{0:0.000};", etf.Sec_Avg * 1000d);
		builder.AppendFormat("{0:0.000};", (etf.Sec_Total * 1000d) / ProfilerTFP.ElapsedFramesSinceReset);
		builder.AppendFormat("{0:0.000};", etf.Sec_Total * 1000d);
		if (totalCheckTime > 0)
		{
			// Four decimals here versus two in the text table.
			builder.AppendFormat("{0:0.0000};", etf.MicroSec_Total * 100f / totalCheckTime);
		}

		builder.AppendFormat(FORMAT_CSV,
			etf.Histogram[0], etf.Histogram[1], etf.Histogram[2], etf.Histogram[3], etf.Histogram[4],
			etf.Histogram[5], etf.Histogram[6], etf.Histogram[7], etf.Histogram[8], etf.Histogram[9]);

		builder.AppendLine();
	}

	private static void EmitToFile(StringBuilder builder, string fileNameBase, string extension, bool append)
	{
		// E.g. a slice CSV becomes <temp>/profiling_<stamp>_sliced.csv.
		string fileName = string.Format("{0}_{1}.{2}", fileNameBase, append ? "sliced" : "total", extension);

		// With append set, the writer adds to an existing file or creates it; otherwise any
		// previous file is replaced.
		using (StreamWriter writer = new StreamWriter(fileName, append, Encoding.UTF8))
		{
			writer.Write(builder.ToString());
		}
	}

	/// <summary>
	/// Writes one CSV row per loaded type exposing the public static long counters
	/// profilerTotalInstantiationCount or profilerCurrentLiveCount, under its assembly file name.
	/// </summary>
	public static void SaveObjectCounts()
	{
		// Create csv

		StringBuilder builderCsv = new StringBuilder();

		builderCsv.Append("Assembly;");
		builderCsv.Append("Name;");
		builderCsv.Append("Total;");
		builderCsv.Append("Live");
		builderCsv.AppendLine();

		foreach (Assembly assemb in AppDomain.CurrentDomain.GetAssemblies())
		{
			string assembName = assemb.Location;
			if (assembName.Length == 0)
			{
				// Assemblies made in memory (no file) have no name to write, and may not list their types.
				continue;
			}
			// E.g. "C:\game\Foo.Bar.dll" becomes "C:/game/Foo.Bar.dll", then "Foo.Bar.dll", then
			// "Foo.Bar".
			assembName = assembName.Replace('\\', '/');
			assembName = assembName.Substring(assembName.LastIndexOf('/') + 1);
			assembName = assembName.Remove(assembName.LastIndexOf('.'));
			foreach (Type type in assemb.GetTypes())
			{
				// Static fields of an open generic type cannot be read, so only non-generic or
				// closed types are scanned.
				if (!type.ContainsGenericParameters)
				{
					// -1 marks a counter the type does not have.
					long vTotal = -1;
					long vLive = -1;
					foreach (FieldInfo fi in type.GetFields())
					{
						if (fi.IsStatic && fi.IsPublic)
						{
							if (fi.FieldType == typeof(long))
							{
								try
								{
									// GetValue(null) works because only static fields reach here.
									if (fi.Name == "profilerTotalInstantiationCount")
									{
										vTotal = (long)fi.GetValue(null);
									}
									else if (fi.Name == "profilerCurrentLiveCount")
									{
										vLive = (long)fi.GetValue(null);
									}
								}
								catch (Exception e)
								{
									// A failed read is logged and leaves that counter at -1;
									// scanning continues with the next field.
									Log.Error("Error getting field value: " + type.ToString() + "." + fi.ToString());
									Log.Exception(e);
								}

							}
						}
					}
					// A type with only one counter still gets a row, with -1 in the missing
					// column.
					if (vTotal >= 0 || vLive >= 0)
					{
						builderCsv.Append(assembName);
						builderCsv.Append(';');
						builderCsv.Append(type.FullName);
						builderCsv.Append(';');
						builderCsv.Append(vTotal);
						builderCsv.Append(';');
						builderCsv.Append(vLive);
						builderCsv.AppendLine();
					}
				}
			}
		}

		// Uses a fresh timestamp, not TIME_NOW, so each call writes its own file; two calls in the
		// same second overwrite one another.
		using (StreamWriter writer = new StreamWriter(string.Format("{0}/objectcount_{1}.csv", Utils.GetApplicationTempPath(), DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss")), false, Encoding.UTF8))
		{
			writer.Write(builderCsv.ToString());
		}
	}

} // ProfilerResultsWriter
