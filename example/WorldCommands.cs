/*
 * Prints world-generator state for console commands. Run checks that a RandomWorldGenerator exists
 * and then dispatches on the command. Cell and sockethub take cell grid coordinates, chunk takes
 * world coordinates, and pick queries or resets a named prefab spawn rule. Cell and Chunk call the
 * cell's CalculateChunkDetails for a chunk before reading its lots and caves. The small helpers
 * parse and print numbers culture-invariantly, rounded to integers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RWG;
using UnityEngine;

/// <summary>
/// Host commands that show the world generator's cells, as the engine's scene view would: a cell,
/// a chunk's queries, a socket hub and a prefab pick.
/// </summary>
public static class WorldCommands
{
	public static void Run(string cmd, string[] a)
	{
		RandomWorldGenerator rwg = RandomWorldGenerator.Instance;
		if (rwg == null)
		{
			Console.WriteLine("no world: start a new game first");
			return;
		}
		// An unknown command matches no case and prints nothing.
		switch (cmd)
		{
			case "cell":
				Cell(rwg.GetBiomeCell(new Vector2i(int.Parse(a[0]), int.Parse(a[1]))));
				break;
			case "chunk":
				Chunk(rwg, int.Parse(a[0]), int.Parse(a[1]));
				break;
			case "sockethub":
				HubCell cell = rwg.GetBiomeCell(new Vector2i(int.Parse(a[0]), int.Parse(a[1])));
				if (cell.HubRule == null)
				{
					Console.WriteLine("cell " + a[0] + " " + a[1] + " has no hub rule");
					return;
				}
				// The random generator is seeded from the world seed, so its draws repeat from run
				// to run on one world.
				HGSockets hub = new HGSockets(cell, HubCell.TownshipType.Any, 0, cell.CenterInWorld, rwg.Seed, new System.Random(rwg.Seed));
				hub.Init();
				Console.WriteLine("socket hub: " + V(hub.hubSizeInCityBlocks) + " blocks, path width " + hub.pathWidth + " material " + hub.pathMaterial.type + ", bounds " + R(hub.BoundingBox) + ", spawn rule " + hub.prefabSpawnRule.Name);
				break;
			case "pick":
				PrefabSpawnRule rule = RWGRules.Instance.PrefabSpawnRules[a[0]];
				if (a.Length > 1 && a[1] == "reset")
				{
					rule.ResetPrefabCounters();
				}
				else
				{
					// The arguments are rule, size x and y, township, lot type, an optional string
					// where - means empty, then lot size x and y. The lot size is read only when
					// there are more than seven arguments; otherwise it stays (0, 0).
					Vector2 lotSize = a.Length > 7 ? new Vector2(F(a[6]), F(a[7])) : default(Vector2);
					PrefabInfo p = rule.GetRandomPrefab(new Vector2(F(a[1]), F(a[2])), Enum.Parse<HubCell.TownshipType>(a[3], true), Enum.Parse<HubCell.LotType>(a[4], true), a.Length > 5 && a[5] != "-" ? a[5] : "", lotSize);
					// Write without a newline keeps the pick and the counts on one line.
					Console.Write("picked " + (p == null ? "nothing" : p.Name) + "; ");
				}
				// Counts print after a reset too, showing SpawnedCount against MaxCount for each
				// prefab of the rule.
				Console.WriteLine("counts " + string.Join(" ", rule.prefabs.Select(p => p.Name + "=" + p.SpawnedCount + "/" + p.MaxCount)));
				break;
		}
	}

	private static void Cell(HubCell c)
	{
		Console.WriteLine("cell " + c.GridPos.x + " " + c.GridPos.y + ": centre " + V(c.CenterInWorld) + ", hub " + (c.HubGenerator == null ? "none" : c.HubGenerator.GetType().Name + " " + c.HubGenerator.township + " at " + V(c.HubGenerator.position) + " height " + c.HubGenerator.Height));
		List<Vector2i> edge = c.GetEdgeMidpointsAndCornerPoints();
		// The combined list is split by position: even indices print as corners and odd indices as
		// edge midpoints. Distinct drops repeats.
		Console.WriteLine("  corners " + string.Join(" ", edge.Where((p, i) => i % 2 == 0).Distinct().Select(Vi)));
		Console.WriteLine("  edge midpoints " + string.Join(" ", edge.Where((p, i) => i % 2 == 1).Distinct().Select(Vi)));
		Console.WriteLine("  exits " + string.Join(" ", c.GetExitPoints().Select(Vi)));
		if (c.HubGenerator != null)
		{
			Console.WriteLine("  hub exits " + string.Join(" ", c.HubGenerator.GetHubExitPoints().Select(p => "(" + I(p.x) + ", " + I(p.z) + ")")));
		}
		foreach (PathAbstract p in c.Paths)
		{
			// Width prints as twice the radius, and each point prints as x,y@height, all rounded.
			Console.WriteLine("  path " + p.GetType().Name + " " + V(p.Points[0].Point) + " -> " + V(p.Points[p.Points.Count - 1].Point) + " width " + I(p.Radius * 2) + " material " + p.PathMaterial.type + ", points " + string.Join(" ", p.Points.Select(q => I(q.Point.x) + "," + I(q.Point.y) + "@" + I(q.Height))));
		}
		// The cell's lots and caves, as the chunks over the cell find them.
		List<HubCell.Lot> lots = new List<HubCell.Lot>();
		List<HubCell.CaveBounds> caves = new List<HubCell.CaveBounds>();
		int size = RWGRules.Instance.CurrentRuleset.CellSize;
		// Walks 16-unit chunk indices from CellSize below the centre to CellSize above it on each
		// axis. With centre x 1000 and CellSize 500, x runs from 500/16 = 31 to 1500/16 = 93.
		// Integer division truncates toward zero.
		for (int x = (int)(c.CenterInWorld.x - size) / 16; x <= (int)(c.CenterInWorld.x + size) / 16; x++)
		{
			for (int z = (int)(c.CenterInWorld.y - size) / 16; z <= (int)(c.CenterInWorld.y + size) / 16; z++)
			{
				c.CalculateChunkDetails(new Chunk { X = x, Z = z });
				// Lots and caves are gathered after each chunk's calculation, and Contains skips
				// any already seen from an earlier chunk.
				lots.AddRange(c.GetLots().Where(l => !lots.Contains(l)));
				caves.AddRange(c.currentCaves.Where(k => !caves.Contains(k)));
			}
		}
		// Sorting by township, then area x and y, gives a fixed print order. Caves print in the
		// order they were found.
		foreach (HubCell.Lot l in lots.OrderBy(l => l.Township).ThenBy(l => l.Area.x).ThenBy(l => l.Area.y))
		{
			Console.WriteLine("  lot " + l.PrefabName + " " + l.Township + " " + l.Type + " area " + R(l.Area) + " rotation " + l.RoadDirection + " height " + I(l.Height));
		}
		foreach (HubCell.CaveBounds k in caves)
		{
			Console.WriteLine("  cave at (" + I(k.Center3D.x) + ", " + I(k.Center3D.y) + ", " + I(k.Center3D.z) + ") radius " + I(k.Radius));
		}
	}

	private static void Chunk(RandomWorldGenerator rwg, int x, int z)
	{
		Vector2 point = new Vector2(x, z);
		HubCell c = rwg.GetBiomeCell(rwg.GetGridPosFromWorldPos(point));
		// FloorToInt on x/16 puts negative positions in the chunk below zero: x = -1 gives chunk
		// -1, where integer division would give 0.
		Chunk chunk = new Chunk { X = Mathf.FloorToInt(x / 16f), Z = Mathf.FloorToInt(z / 16f) };
		c.CalculateChunkDetails(chunk);
		Console.WriteLine("chunk " + chunk.X + " " + chunk.Z + " in cell " + c.GridPos.x + " " + c.GridPos.y + ": lots " + string.Join(", ", c.GetLots().Select(l => l.PrefabName + " " + R(l.Area))) + "; caves " + c.currentCaves.Count);
		float dist = c.GetDistanceFromLot(point, out bool onLot, out bool onPrefab);
		Console.WriteLine("  at " + x + " " + z + ": nearest lot " + c.LastLot.PrefabName + " distance² " + I(dist) + (onLot ? " on lot" : "") + (onPrefab ? " on prefab" : ""));
		HubCell.PathInfo pi = c.GetPathInfoFromPoint(point);
		Console.WriteLine("  path " + (pi.HasData ? pi.path.GetType().Name + " distance² " + I(pi.distance) + (pi.isOnPath ? " on path" : " off path") : "none"));
		BlockValue block = c.GetBlockValueOnLot(point, out HubCell.Lot lot);
		Console.WriteLine("  block on lot " + block.type + (lot.PrefabName != null ? " (" + lot.PrefabName + ")" : ""));
		float height = rwg.biomeProvider.GetFullHeightAt(x, z);
		float trim = 0f, add = 0f;
		// The height string is taken before AdjustPathTrimming, which can change height through
		// its ref, so the line shows the height before and after.
		string before = I(height);
		bool onPath = c.AdjustPathTrimming(point, ref trim, ref height, ref add, true);
		Console.WriteLine("  terrain height " + before + " -> " + I(height) + (onPath ? " (on path)" : ""));
		WorldGenCommands.PrintChunk(GameManager.Instance.World.GetChunkSync(chunk.X, chunk.Z), x, z);
	}

	/// <summary>
	/// Invariant culture makes 1.5 parse the same under any system locale.
	/// </summary>
	private static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	private static string I(float f) => Mathf.RoundToInt(f).ToString(CultureInfo.InvariantCulture);

	private static string V(Vector2 v) => "(" + I(v.x) + ", " + I(v.y) + ")";

	private static string Vi(Vector2i v) => "(" + v.x + ", " + v.y + ")";

	private static string R(Rect r) => I(r.x) + "," + I(r.y) + " " + I(r.width) + "x" + I(r.height);
}
