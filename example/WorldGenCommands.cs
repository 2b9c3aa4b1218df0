using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The commands that stand in for the world generator's calls into the terrain, noise and cave
/// classes (their callers are not here), and print what comes back.
/// </summary>
public static class WorldGenCommands
{
	/// <summary>Runs one command; false if the verb is not one of these.</summary>
	public static bool Run(string verb, string[] args)
	{
		if (verb != "noise" && verb != "cave")
		{
			return false;
		}
		RandomWorldGenerator rwg = RandomWorldGenerator.Instance;
		if (rwg == null)
		{
			Console.WriteLine("no world: start a new game first");
		}
		else if (verb == "noise")
		{
			Noise(rwg, Int(args, 0, 0), Int(args, 1, 0), Int(args, 2, 4));
		}
		else
		{
			Cave(rwg, new Vector3(Int(args, 0, 0), Int(args, 1, 40), Int(args, 2, 0)), Int(args, 3, 4), Int(args, 4, 8), args.Length > 5 ? args[5] : "air");
		}
		return true;
	}

	/// <summary>
	/// Builds a tunnel from a point in the cell there, as the cell's caves are built, cuts out every block of its box as
	/// the terrain does, then prints its points (every tenth), the decoration positions along it, and the
	/// cut-out at the start, a middle point, a point beside it and one below it.
	/// </summary>
	private static void Cave(RandomWorldGenerator rwg, Vector3 start, int radius, int jiggle, string material)
	{
		TunnelCave cave = new TunnelCave(start, rwg.GetBiomeCellByWorldPos((int)start.x, (int)start.z));
		cave.SetupDefaults(Block.GetBlockValue(material), jiggle, radius);
		Rect3D box = cave.BoundingBox;
		Console.WriteLine("tunnel of " + cave.Points.Count + " points, box x " + F(box.xMin) + ".." + F(box.xMax) + " y " + F(box.yMin) + ".." + F(box.yMax) + " z " + F(box.zMin) + ".." + F(box.zMax));
		for (int i = 0; i < cave.Points.Count; i += 10)
		{
			Console.WriteLine("  point " + i + " " + cave.Points[i].Point + " radius " + F(Mathf.Sqrt(cave.Points[i].RadiusSqr)));
		}
		int cut = 0, water = 0;
		for (int x = Mathf.FloorToInt(box.xMin); x <= box.xMax; x++)
		{
			for (int y = Mathf.Max(0, Mathf.FloorToInt(box.yMin)); y <= box.yMax; y++)
			{
				for (int z = Mathf.FloorToInt(box.zMin); z <= box.zMax; z++)
				{
					if (Cutout(cave, new Vector3(x, y, z), out BlockValue bv, out sbyte _))
					{
						cut++;
						water += bv.type != 0 && Block.list[bv.type].blockMaterial.IsLiquid ? 1 : 0;
					}
				}
			}
		}
		Console.WriteLine("cut " + cut + " blocks, " + water + " of them water");
		for (int i = 0; i < cave.Points.Count; i += 30)
		{
			Vector3 p = cave.Points[i].Point;
			Console.WriteLine("  decorations at (" + (int)p.x + ", " + (int)p.z + "): y " + string.Join(" ", cave.GetDecorationPositions((int)p.x, (int)p.z)));
		}
		Vector3 mid = cave.Points[cave.Points.Count / 2].Point;
		foreach (Vector3 p in new[] { start, mid, mid + new Vector3(radius * 3, 0, 0), mid - new Vector3(0, radius * 3, 0) })
		{
			Vector3 b = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
			Console.WriteLine("  cutout " + b + ": " + (Cutout(cave, b, out BlockValue bv, out sbyte density) ? (bv.type == 0 ? "air" : Block.list[bv.type].GetBlockName()) + ", density " + density : "outside"));
		}
	}

	/// <summary>
	/// Prints a chunk as the world made it: each row of columns (terrain height and the top block's
	/// first letter, * where a cave is cut), the biomes, top blocks, ores and caves counted, and the
	/// column at (x, z) from the top down with the densities at its surface and its terrain normal.
	/// </summary>
	public static void PrintChunk(Chunk chunk, int x, int z)
	{
		Dictionary<string, int> biomes = new Dictionary<string, int>(), tops = new Dictionary<string, int>(), blocks = new Dictionary<string, int>(), placed = new Dictionary<string, int>();
		int caves = 0;
		Console.WriteLine("  " + chunk + " as made (height and top block a column, * where a cave is cut, + where something was placed on it):");
		for (int j = 0; j < 16; j++)
		{
			StringBuilder sb = new StringBuilder("    z " + chunk.GetBlockWorldPosZ(j) + ":");
			for (int i = 0; i < 16; i++)
			{
				int h = chunk.GetTerrainHeight(i, j);
				string top = Block.list[chunk.GetBlock(i, h, j).type].GetBlockName();
				Count(biomes, RandomWorldGenerator.Instance.BiomeDefinitions[chunk.GetBiomeId(i, j)].m_sBiomeName);
				Count(tops, top);
				int cut = 0;
				for (int y = 1; y < h; y++)
				{
					BlockValue bv = chunk.GetBlock(i, y, j);
					cut += bv.type == 0 ? 1 : 0;
					Count(blocks, Block.list[bv.type].GetBlockName());
				}
				caves += cut;
				int onTop = 0;
				for (int y = 1; y < 256; y++)
				{
					Block b = Block.list[chunk.GetBlock(i, y, j).type];
					if (chunk.GetBlock(i, y, j).type != 0 && (y > h || !b.shape.IsTerrain() && !b.blockMaterial.IsLiquid))
					{
						Count(placed, b.GetBlockName());
						onTop += y > h ? 1 : 0;
					}
				}
				sb.Append(' ').Append(h).Append(top[0]).Append(cut > 0 ? "*" : "").Append(onTop > 0 ? "+" : "");
			}
			Console.WriteLine(sb);
		}
		Console.WriteLine("  biomes " + Counts(biomes) + "; top blocks " + Counts(tops) + "; below them " + Counts(blocks) + "; caves cut " + caves + " blocks");
		Console.WriteLine("  placed (on the ground, on cave floors and ceilings): " + Counts(placed) + "; entity spawners: " + string.Join(", ", chunk.GetEntitySpawners().Select(s => s.entityClass + " at " + s.position + (s.bCaveSpawn ? " (cave)" : ""))));
		int lx = World.toBlockXZ(x), lz = World.toBlockXZ(z), top0 = chunk.GetTerrainHeight(lx, lz);
		StringBuilder col = new StringBuilder("  column " + x + " " + z + " from the top:");
		for (int y = top0, from = top0; y >= 0; y--)
		{
			if (y == 0 || chunk.GetBlock(lx, y - 1, lz).type != chunk.GetBlock(lx, y, lz).type)
			{
				col.Append(' ').Append(from == y ? "" + y : from + "-" + y).Append(' ').Append(Block.list[chunk.GetBlock(lx, y, lz).type].GetBlockName()).Append(',');
				from = y - 1;
			}
		}
		Vector3 normal = chunk.GetTerrainNormal(lx, lz);
		Console.WriteLine(col.ToString().TrimEnd(',') + "; density " + chunk.GetDensity(lx, top0 + 1, lz) + " above the top, " + chunk.GetDensity(lx, top0, lz) + " at it, " + chunk.GetDensity(lx, top0 - 1, lz) + " below; normal (" + normal.x.ToString("0.000", CultureInfo.InvariantCulture) + ", " + normal.y.ToString("0.000", CultureInfo.InvariantCulture) + ", " + normal.z.ToString("0.000", CultureInfo.InvariantCulture) + ")");
	}

	private static void Count(Dictionary<string, int> counts, string key)
	{
		counts[key] = counts.TryGetValue(key, out int n) ? n + 1 : 1;
	}

	private static string Counts(Dictionary<string, int> counts)
	{
		return string.Join(", ", counts.OrderByDescending(c => c.Value).Select(c => c.Key + " " + c.Value));
	}

	private static bool Cutout(CaveAbstract cave, Vector3 p, out BlockValue bv, out sbyte density)
	{
		float fullHeight = 0f;
		bv = BlockValue.Air;
		density = MarchingCubes.DensityTerrain;
		return cave.CalculateCutout(p, ref fullHeight, 0f, ref bv, ref density);
	}

	private static string F(float f)
	{
		return f.ToString("0.#", CultureInfo.InvariantCulture);
	}

	/// <summary>Prints an 8 by 8 grid of the values of the world's biome terrain module from (x, z), step apart.</summary>
	private static void Noise(RandomWorldGenerator rwg, int x, int z, int step)
	{
		BiomeDefinition biome = rwg.BiomeDefinitions.First(b => b?.m_Terrain != null);
		TGMAbstract map = biome.m_Terrain;
		float min = 1f, max = 0f;
		for (int j = 0; j < 8; j++)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < 8; i++)
			{
				float v = map.GetValue(x + i * step, z + j * step, 0f);
				min = Math.Min(min, v);
				max = Math.Max(max, v);
				sb.Append(v.ToString("0.00", CultureInfo.InvariantCulture)).Append(' ');
			}
			Console.WriteLine(sb.ToString().TrimEnd());
		}
		Console.WriteLine(biome.m_sBiomeName + " " + map.GetType().Name + ", world seed " + rwg.Seed + ": min " + min.ToString("0.00", CultureInfo.InvariantCulture) + " max " + max.ToString("0.00", CultureInfo.InvariantCulture));
	}

	private static int Int(string[] args, int i, int fallback)
	{
		return args.Length > i ? int.Parse(args[i], CultureInfo.InvariantCulture) : fallback;
	}
}
