/*
 * Tests of generated terrain: a biome's noise field, a tunnel cave's walk and cutouts, and chunks
 * generated for seed 777. The chunks are checked column by column against their biome, layers,
 * caves, normals and decorations. The constructor loads world static data before every test.
 * StartGame, StartNewGame or a direct assignment sets RandomWorldGenerator.Instance, which the
 * cave, biome and cell lookups then read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldGenTerrainTests : EngineTest
{
	public WorldGenTerrainTests()
	{
		WorldStaticData.Init();
	}

	/// <summary>The field of the world's biome terrain module (the desert's NoiseMap) in a game of the seed.</summary>
	private static float[] Field(string seed)
	{
		StartGame(seed);
		TGMAbstract map = RandomWorldGenerator.Instance.BiomeDefinitions[3].m_Terrain;
		Assert.IsType<NoiseMap>(map);
		// Samples a 20 by 20 grid 3.7 units apart: i % 20 picks the column and i / 20 the row, so
		// i = 21 reads (3.7, 3.7).
		return Enumerable.Range(0, 400).Select(i => map.GetValue(i % 20 * 3.7f, i / 20 * 3.7f, 0f)).ToArray();
	}

	[Fact]
	public void NoiseIsInUnitRangeAndFollowsTheWorldSeed()
	{
		float[] a = Field("7");
		// Every sample lies in [0, 1], some exceed 0.2, the same seed repeats the field exactly,
		// and another seed changes it.
		Assert.All(a, v => Assert.InRange(v, 0f, 1f));
		Assert.Contains(a, v => v > 0.2f);
		Assert.Equal(a, Field("7"));
		Assert.NotEqual(a, Field("8"));
	}

	[Fact]
	public void CaveTunnelWalksSmoothsWidensAndCutsOut()
	{
		// A fixed seed makes the cave's random walk repeatable, which the exact point count of 181
		// relies on.
		RandomWorldGenerator.Instance = new RandomWorldGenerator(1);
		TunnelCave cave = new TunnelCave(new Vector3(0, 20, 0), null);
		cave.SetupDefaults(BlockValue.Air, 8, 4);
		List<PathPoint3D> p = cave.Points;
		// The walk starts at the given start point.
		Assert.Equal((181, new Vector3(0, 20, 0)), (p.Count, p[0].Point));
		// No step between consecutive points is longer than 5.
		Assert.All(Enumerable.Range(1, p.Count - 1), i => Assert.InRange((p[i].Point - p[i - 1].Point).magnitude, 0f, 5f));
		// Both ends keep a squared radius of 16, the square of the last SetupDefaults argument,
		// while the inner points vary between 8 and 20.
		Assert.Equal((16f, 16f), (p[0].RadiusSqr, p[p.Count - 1].RadiusSqr));
		float[] inner = p.Skip(1).Take(p.Count - 2).Select(q => q.RadiusSqr).ToArray();
		Assert.All(inner, r => Assert.InRange(r, 8f, 20f));
		Assert.True(inner.Distinct().Count() > 1);

		// Heights 0 to 59 of the column at x = 0, z = 0 that the cave cuts, compared with its
		// decorations below.
		List<int> cut = Enumerable.Range(0, 60).Where(y => Cutout(cave, new Vector3(0, y, 0), out _, out _)).ToList();
		Assert.True(Cutout(cave, new Vector3(0, 20, 0), out BlockValue bv, out sbyte density));
		Assert.Equal((BlockValue.Air, (sbyte)127), (bv, density));
		Assert.True(Cutout(cave, new Vector3(0, 19, 0), out bv, out _));
		Assert.Equal(Block.GetBlockValue("water"), bv);
		// A point 200 away on z is far from the walk and is not cut.
		Assert.False(Cutout(cave, new Vector3(0, 20, 200), out _, out _));
		List<int> deco = cave.GetDecorationPositions(0, 0);
		Assert.NotEmpty(deco);
		// Every decoration height is a cut height, and the start height 20 is never decorated.
		Assert.Subset(cut.ToHashSet(), deco.ToHashSet());
		Assert.DoesNotContain(20, deco);
	}

	private static bool Cutout(CaveAbstract cave, Vector3 point, out BlockValue bv, out sbyte density)
	{
		// The cutout starts from stone at terrain density. A true return with changed values then
		// shows what the cave replaced them with: air at density 127 at the start point, water one
		// block below.
		float height = 0f;
		bv = Block.GetBlockValue("stone");
		density = MarchingCubes.DensityTerrain;
		return cave.CalculateCutout(point, ref height, 0f, ref bv, ref density);
	}

	[Fact]
	public void ChunkColumnsGetBiomeLayersDensitiesCavesAndTheirBiomesNormals()
	{
		// Chunk 61 26 of seed 777 lies in the desert of cell 0 0 and holds one of its caves.
		Chunk chunk = StartGame("777").GetChunkSync(61, 26);
		RandomWorldGenerator rwg = RandomWorldGenerator.Instance;
		int cut = 0;
		for (int i = 0; i < 256; i++)
		{
			// The 256 columns are walked as x = i % 16 and z = i / 16.
			int x = i % 16, z = i / 16, wx = chunk.GetBlockWorldPosX(x), wz = chunk.GetBlockWorldPosZ(z), h = chunk.GetTerrainHeight(x, z);
			BiomeDefinition biome = rwg.biomeProvider.GetBiomeAt(wx, wz, out _);
			HubCell cell = rwg.GetBiomeCellByWorldPos(wx, wz);
			// Filling the chunk details sets cell.currentCaves, which the cave check inside the
			// loop reads.
			cell.CalculateChunkDetails(chunk);
			Assert.Equal(("desert", biome.m_Id), (biome.m_sBiomeName, chunk.GetBiomeId(x, z)));
			Assert.Equal(biome.m_Terrain.GetNormal(wx, wz, 0f), chunk.GetTerrainNormal(x, z));
			// Above the top: no ground, its density positive (or -1 where the surface lies within 1/128 below it).
			Assert.True(!Block.list[chunk.GetBlock(x, h + 1, z).type].shape.IsTerrain() && (chunk.GetDensity(x, h + 1, z) > 0 || chunk.GetDensity(x, h + 1, z) == -1));
			Assert.Equal(Block.GetBlockValue("bedrock"), chunk.GetBlock(x, 0, z));
			for (int y = 5; y <= h; y++)
			{
				// A block is cave only when it lies inside some cave sphere and the cave noise
				// exceeds the threshold. Such a block must be non-terrain with positive density;
				// every other block must be terrain with nonpositive density.
				bool cave = cell.currentCaves.Any(c => (c.Center3D - new Vector3(wx, y, wz)).sqrMagnitude <= c.RadiusSquare) && TerrainFromBiomeCellData.caveGenerationMap.GetValue(wx, y, wz) > CaveMap.Threshold;
				Assert.Equal(cave, !Block.list[chunk.GetBlock(x, y, z).type].shape.IsTerrain());
				Assert.Equal(cave, chunk.GetDensity(x, y, z) > 0);
				cut += cave ? 1 : 0;
			}
			// Where the surface block is not air, it is the biome's first layer block.
			if (chunk.GetBlock(x, h, z).type != 0)
			{
				Assert.Equal(biome.m_Layers[0].m_Block.m_BlockValue, chunk.GetBlock(x, h, z));
			}
		}
		Assert.True(cut > 0);
		// At least one column is tilted, with a normal y below 0.99.
		Assert.Contains(Enumerable.Range(0, 256), i => chunk.GetTerrainNormal(i % 16, i / 16).y < 0.99f);
	}

	[Fact]
	public void ChunkDecorationPlacesOnTheGroundAndKeepsRoomAroundTrees()
	{
		RandomWorldGenerator.StartNewGame("777", Vector3.zero);
		// A fresh World generates the chunk with the seed just started.
		Chunk chunk = new World().GetChunkSync(-38, 18);
		Assert.Equal("pine_forest", RandomWorldGenerator.Instance.BiomeDefinitions[chunk.GetBiomeId(0, 0)].m_sBiomeName);
		BlockValue tree = Block.GetBlockValue("treePine");
		// For each column, takes the block one above the surface and keeps those that are not air.
		List<(int x, int z, BlockValue b)> placed = Enumerable.Range(0, 256).Select(i => (x: i % 16, z: i / 16)).Select(c => (c.x, c.z, b: chunk.GetBlock(c.x, chunk.GetTerrainHeight(c.x, c.z) + 1, c.z))).Where(c => c.b.type != 0).ToList();
		Assert.Contains(placed, c => c.b.Equals(Block.GetBlockValue("grassTuft")));
		Assert.Contains(placed, c => c.b.Equals(tree));
		foreach ((int x, int z, BlockValue b) t in placed.Where(c => c.b.Equals(tree)))
		{
			// Each tree column is barred from further decoration, no other tree stands in its
			// eight neighbours, and it grows from grass.
			Assert.Equal(EnumDecoAllowed.NoBigNoSmall, chunk.GetDecoAllowedAt(t.x, t.z));
			Assert.DoesNotContain(placed, c => c.b.Equals(tree) && (c.x, c.z) != (t.x, t.z) && Mathf.Abs(c.x - t.x) <= 1 && Mathf.Abs(c.z - t.z) <= 1);
			Assert.Equal(Block.GetBlockValue("grass"), chunk.GetBlock(t.x, chunk.GetTerrainHeight(t.x, t.z), t.z));
		}
	}
}
