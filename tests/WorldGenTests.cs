/*
 * Tests of the random world generator's cell and hub layer for seed 777. They cover layout
 * repeatability, a town_cross layout hub, a socket hub, prefab picking and counters, path normals
 * and terrain trimming, per-chunk queries, and wilderness counters. Cell replaces
 * RandomWorldGenerator.Instance with a fresh generator for the seed and asks it for one cell.
 * Describe flattens a cell's exits, path points and lots into a string, so two generations compare
 * by equality. Tests that change shared RWGRules data restore it in finally blocks, so later tests
 * see the rules unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using RWG;
using UnityEngine;
using Xunit;

public class WorldGenTests : EngineTest
{
	public WorldGenTests()
	{
		WorldStaticData.Init();
	}

	private static HubCell Cell(string seed, int x, int y)
	{
		// The seed string is parsed as a number, so "777" seeds 777.
		RandomWorldGenerator.Instance = new RandomWorldGenerator(int.Parse(seed));
		return RandomWorldGenerator.Instance.GetBiomeCell(new Vector2i(x, y));
	}

	private static string Describe(HubCell c)
	{
		// A cell without a hub generator contributes an empty lot list instead of failing.
		return string.Join(" ", c.GetExitPoints()) + "|" + string.Join(" ", c.Paths.SelectMany(p => p.Points).Select(p => p.Point + "@" + p.Height))
			+ "|" + string.Join(" ", (c.HubGenerator?.GetLots() ?? new HubCell.Lot[0]).Select(l => l.PrefabName + l.Area));
	}

	[Fact]
	public void CellLayoutFollowsTheSeed()
	{
		StartGame("777");
		HubCell c = RandomWorldGenerator.Instance.GetBiomeCell(new Vector2i(0, 0));
		string first = Describe(c);
		// The wilderness lots are seeded by string hashes, the same in every run.
		c.CalculateChunkDetails(new Chunk { X = 53, Z = 88 });
		Assert.Equal("ruin_01 Wilderness (x:851.16, y:1419.40, width:8.00, height:8.00)", string.Join(" ", c.GetLots().Select(l => l.PrefabName + " " + l.Township + " " + l.Area)));
		// The cell's edge midpoints and corners give at least six distinct points.
		Assert.True(c.GetEdgeMidpointsAndCornerPoints().Distinct().Count() >= 6);
		Assert.NotEmpty(c.GetExitPoints());
		Assert.IsType<HGTown>(c.HubGenerator);
		// One highway from each exit, starting at it.
		Assert.Equal(c.GetExitPoints().Select(e => new Vector2(e.x, e.y)), c.Paths.Where(p => p.GetType() == typeof(PathHighway)).Select(p => p.Points[0].Point));
		// A new generator with the same seed reproduces the description exactly, while 778 changes
		// it.
		Assert.Equal(first, Describe(Cell("777", 0, 0)));
		Assert.NotEqual(first, Describe(Cell("778", 0, 0)));
	}

	[Fact]
	public void HubFromLayout()
	{
		StartGame("777");
		// Cell 0 -1 of this seed has a hub of the town_cross layout.
		HGHubLayout hub = Assert.IsType<HGHubLayout>(RandomWorldGenerator.Instance.GetBiomeCell(new Vector2i(0, -1)).HubGenerator);
		Vector2 at = hub.position;
		// Streets sit at the hub height less (BaseHeight - 1), and every path point shares it.
		float street = hub.Height - (TerrainFromBiomeCellData.BaseHeight - 1);
		Assert.Equal(2, hub.paths.Count);
		Assert.All(hub.paths.SelectMany(p => p.Points), p => Assert.Equal(street, p.Height));
		// The four exits lie 80 from the hub position along x and along z. The Vector2 y becomes
		// the Vector3 z, with the street height in between.
		Assert.Equal(new[] { new Vector3(at.x - 80, street, at.y), new Vector3(at.x + 80, street, at.y), new Vector3(at.x, street, at.y - 80), new Vector3(at.x, street, at.y + 80) }, hub.hubExitPoints);
		// house_02 (12 x 10, a quarter turn to face north) fills its 24 x 24 lot's road side: moved up by 24 - 12.
		Assert.Contains(hub.lots, l => l.PrefabName == "house_02" && l.Area == new Rect(at.x + 36, at.y + 20, 10, 12));
		// store_01 takes the lot at 8, 8 from the hub position, 20 wide and 24 deep.
		Assert.Contains(hub.lots, l => l.PrefabName == "store_01" && l.Area == new Rect(at.x + 8, at.y + 8, 20, 24));
		// Each lot's type equals the type of the prefab placed on it.
		Assert.All(hub.lots, l => Assert.Equal(l.Type.ToString(), RWGRules.Instance.AllPrefabs[l.PrefabName].prefabType));
		// Generating the same cell again gives the same lot areas in the same order.
		Assert.Equal(hub.lots.Select(l => l.Area), Cell("777", 0, -1).HubGenerator.GetLots().Select(l => l.Area));
		// A lot whose prefab name is empty rolls one, as a lot without a name does.
		HubLayout layout = RWGRules.Instance.HubLayouts["town_cross"];
		int named = layout.Lots.FindIndex(l => l.PrefabName == "house_02");
		// The original entry is kept, so the finally block can put it back into the shared layout.
		HubLayout.LotInfo lot = layout.Lots[named], empty = lot;
		empty.PrefabName = "";
		layout.Lots[named] = empty;
		try
		{
			HubCell.Lot[] lots = Cell("777", 0, -1).HubGenerator.GetLots().ToArray();
			// The layout still yields six lots, each with a prefab whose type fits its lot.
			Assert.Equal(6, lots.Length);
			Assert.All(lots, l => Assert.Equal(l.Type.ToString(), RWGRules.Instance.AllPrefabs[l.PrefabName].prefabType));
		}
		finally
		{
			layout.Lots[named] = lot;
		}
	}

	[Fact]
	public void SocketHubTakesTheHubRule()
	{
		HubCell cell = Cell("777", 0, 0);
		// The first cell rule's second hub rule gives a city hub of 3 to 5 blocks each way,
		// 12-wide paths of material type 1, and a 198 square box at the given position.
		cell.HubRule = RWGRules.Instance.CurrentRuleset.CellRules[0].HubRules[1];
		HGSockets hub = new HGSockets(cell, HubCell.TownshipType.City, 0, new Vector2(10, 20), 0, new System.Random(5));
		hub.Init();
		Assert.InRange(hub.hubSizeInCityBlocks.x, 3, 5);
		Assert.InRange(hub.hubSizeInCityBlocks.y, 3, 5);
		Assert.Equal((12, 1), (hub.pathWidth, hub.pathMaterial.type));
		Assert.Equal(new Rect(10, 20, 198, 198), hub.BoundingBox);
	}

	[Fact]
	public void PrefabPickKeepsTheRules()
	{
		Cell("777", 0, 0);
		PrefabSpawnRule town = RWGRules.Instance.PrefabSpawnRules["town_lots"];
		// Counters start at zero, so the pick limits below are counted from this call.
		town.ResetPrefabCounters();
		Vector2 pos = new Vector2(3, 4);
		Assert.Equal("store_01", town.GetRandomPrefab(pos, HubCell.TownshipType.Town, HubCell.LotType.Commercial).Name);
		Assert.Equal("store_01", town.GetRandomPrefab(pos, HubCell.TownshipType.Town, HubCell.LotType.Commercial).Name);
		// store_01 comes twice and the third commercial pick returns null. Town lots also give
		// nothing for a wilderness township.
		Assert.Null(town.GetRandomPrefab(pos, HubCell.TownshipType.Town, HubCell.LotType.Commercial));
		Assert.Null(town.GetRandomPrefab(pos, HubCell.TownshipType.Wilderness, HubCell.LotType.Residential));
		Assert.Equal("house_02", town.GetRandomPrefab(pos, HubCell.TownshipType.Town, HubCell.LotType.Residential, "", new Vector2(11, 13)).Name);
		// After these picks, the three prefabs have spawned 0, 1 and 2 times, in their list order.
		Assert.Equal(new[] { 0, 1, 2 }, town.prefabs.Select(p => p.SpawnedCount));
		town.ResetPrefabCounters();
		Assert.All(town.prefabs, p => Assert.Equal(0, p.SpawnedCount));
		PrefabSpawnRule wild = RWGRules.Instance.PrefabSpawnRules["wilderness"];
		wild.ResetPrefabCounters();
		for (int i = 0; i < 3; i++)
		{
			// Three wilderness picks in the desert are never cabin_01, and a fourth returns null.
			Assert.NotEqual("cabin_01", wild.GetRandomPrefab(new Vector2(i, 0), HubCell.TownshipType.Wilderness, HubCell.LotType.Any, "desert").Name);
		}
		Assert.Null(wild.GetRandomPrefab(pos, HubCell.TownshipType.Wilderness, HubCell.LotType.Any, "desert"));
		wild.ResetPrefabCounters();
		// The picks follow the weights: with house_01 at 0, each residential lot gets house_02, by the rule and through city_lots' town_lots entry.
		PrefabSpawnRule city = RWGRules.Instance.PrefabSpawnRules["city_lots"];
		// The probability is restored to 1 in finally, since the rule object is shared by later
		// tests.
		town.prefabs[0].Prob = 0f;
		try
		{
			for (int i = 0; i < 8; i++)
			{
				town.ResetPrefabCounters();
				Assert.Equal("house_02", town.GetRandomPrefab(new Vector2(i, 9), HubCell.TownshipType.Town, HubCell.LotType.Residential).Name);
				Assert.Equal("house_02", city.GetRandomPrefab(new Vector2(i, 9), HubCell.TownshipType.Any, HubCell.LotType.Residential).Name);
			}
		}
		finally
		{
			town.prefabs[0].Prob = 1f;
			town.ResetPrefabCounters();
			city.ResetPrefabCounters();
		}
	}

	[Fact]
	public void PathsNormalsAndTrimming()
	{
		HubCell cell = Cell("777", 0, 0);
		List<PathAbstract> paths = new List<PathAbstract>();
		HubGenerationHelper.CreatePathFromTo(Vector2.zero, new Vector2(0, 0), new Vector2(100, 0), 4, new BlockValue(2), PathType.Highway, ref paths, cell, 10);
		// Creating the same path twice leaves a single path.
		HubGenerationHelper.CreatePathFromTo(Vector2.zero, new Vector2(0, 0), new Vector2(100, 0), 4, new BlockValue(2), PathType.Highway, ref paths, cell, 10);
		Assert.Single(paths);
		PathAbstract street = paths[0];
		// Every point's normal is (1, 0).
		Assert.All(street.Points, p => Assert.Equal(new Vector2(1, 0), p.Normal));
		float trim = 0f, height = 30f, add = 0f;
		// A point 3 beside the street, inside its radius 4, returns true and sets the height to 9.
		Assert.True(street.CalculateTrimming(new Vector2(50, 3), ref trim, ref height, ref add, true));
		Assert.Equal(9f, height);
		height = 30f;
		Assert.False(street.CalculateTrimming(new Vector2(50, 68), ref trim, ref height, ref add, true));
		// 68 beside a street of radius 4: the blend band (from 4² to 4² + 128²) is 128² wide, so the weight is 68² - 4² over 128², a fourth root.
		Assert.Equal(24.293f, height, 3);
		height = 30f;
		// A point 300 away lies beyond the blend band, so the call returns false and leaves the
		// height at 30.
		Assert.False(street.CalculateTrimming(new Vector2(50, 300), ref trim, ref height, ref add, true));
		Assert.Equal(30f, height);
		// A footpath's distance is always far away, so it never shapes the terrain.
		PathFoot foot = new PathFoot(new Vector2(0, 0), new Vector2(100, 0), cell, new BlockValue(3), 2, 10f, 10f);
		Assert.False(foot.CalculateTrimming(foot.Points[5].Point, ref trim, ref height, ref add, true));
		Assert.Equal(30f, height);
	}

	[Fact]
	public void PerChunkQueries()
	{
		HubCell cell = Cell("777", 0, 0);
		HubCell.Lot lot = cell.HubGenerator.GetLots().First();
		Vector2 centre = lot.Area.center;
		// The chunk holding the lot's centre is computed first, so the lot is among the cell's
		// current lots.
		cell.CalculateChunkDetails(new Chunk { X = (int)centre.x / 16, Z = (int)centre.y / 16 });
		Assert.Contains(lot, cell.GetLots());
		// At the lot centre, the distance is 0, the point is on both lot and prefab, and the block
		// there has type 1 on that lot.
		Assert.Equal(0f, cell.GetDistanceFromLot(centre, out bool onLot, out bool onPrefab));
		Assert.True(onLot && onPrefab);
		Assert.Equal((1, lot), (cell.GetBlockValueOnLot(centre, out HubCell.Lot found).type, found));
		PathPoint street = cell.HubGenerator.GetPaths().First().Points[8];
		cell.CalculateChunkDetails(new Chunk { X = (int)street.Point.x / 16, Z = (int)street.Point.y / 16 });
		// One block off the ninth point of the first path still counts as on the path.
		HubCell.PathInfo info = cell.GetPathInfoFromPoint(street.Point + new Vector2(0, 1));
		Assert.True(info.isOnPath);
		// A chunk at -500, -500 lies far from the cell, so it yields no lots and no caves.
		cell.CalculateChunkDetails(new Chunk { X = -500, Z = -500 });
		Assert.Empty(cell.GetLots());
		Assert.Empty(cell.currentCaves);
		// A point inside a shape of corners (in cells) is in it, one beside it is not.
		BenTools.Mathematics.Vector[] square = new[] { Vector2.zero, new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) }.Select(v => new BenTools.Mathematics.Vector(v)).ToArray();
		Assert.Equal((true, false), (cell.IsPointInsideShape(square, new Vector2(600, 500)), cell.IsPointInsideShape(square, new Vector2(1800, 500))));
	}

	[Fact]
	public void WildernessCountersAreResetAfterACell()
	{
		Cell("777", 0, 0);
		for (int x = -3; x <= 3; x++)
		{
			// Generating each cell along row 2 leaves every wilderness prefab counter at 0
			// afterwards.
			RandomWorldGenerator.Instance.GetBiomeCell(new Vector2i(x, 2));
			Assert.All(RWGRules.Instance.PrefabSpawnRules["wilderness"].prefabs, p => Assert.Equal(0, p.SpawnedCount));
		}
	}
}
