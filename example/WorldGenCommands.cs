using System;
using System.Globalization;
using System.Text;

/// <summary>
/// The commands that stand in for the world generator's calls into the terrain, noise and cave
/// classes (their callers are not here), and print what comes back.
/// </summary>
public static class WorldGenCommands
{
	/// <summary>Runs one command; false if the verb is not one of these.</summary>
	public static bool Run(string verb, string[] args)
	{
		switch (verb)
		{
			case "noise":
				Noise(Int(args, 0, 0), Int(args, 1, 0), Int(args, 2, 0), Int(args, 3, 4));
				return true;
		}
		return false;
	}

	/// <summary>Seeds a noise map and prints an 8 by 8 grid of its values from (x, z), step apart.</summary>
	private static void Noise(int seed, int x, int z, int step)
	{
		NoiseMap map = new NoiseMap();
		map.SetSeed(seed);
		float min = 1f, max = 0f;
		for (int j = 0; j < 8; j++)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < 8; i++)
			{
				float v = map.GetValue(x + i * step, z + j * step);
				min = Math.Min(min, v);
				max = Math.Max(max, v);
				sb.Append(v.ToString("0.00", CultureInfo.InvariantCulture)).Append(' ');
			}
			Console.WriteLine(sb.ToString().TrimEnd());
		}
		Console.WriteLine("seed " + seed + ": min " + min.ToString("0.00", CultureInfo.InvariantCulture) + " max " + max.ToString("0.00", CultureInfo.InvariantCulture));
	}

	private static int Int(string[] args, int i, int fallback)
	{
		return args.Length > i ? int.Parse(args[i], CultureInfo.InvariantCulture) : fallback;
	}
}
