using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldGenTerrainTests
{
	public WorldGenTerrainTests()
	{
		WorldStaticData.Init();
	}

	private static float[] Field(int seed)
	{
		NoiseMap map = new NoiseMap();
		map.SetSeed(seed);
		return Enumerable.Range(0, 400).Select(i => map.GetValue(i % 20 * 3.7f, i / 20 * 3.7f)).ToArray();
	}

	[Fact]
	public void NoiseIsInUnitRangeAndFollowsTheSeed()
	{
		float[] a = Field(7);
		Assert.All(a, v => Assert.InRange(v, 0f, 1f));
		Assert.Contains(a, v => v > 0.2f);
		Assert.Equal(a, Field(7));
		Assert.NotEqual(a, Field(8));
	}

	[Fact]
	public void CaveTunnelWalksSmoothsWidensAndCutsOut()
	{
		TunnelCave cave = new TunnelCave(new Vector3(0, 20, 0), null);
		cave.SetupDefaults(BlockValue.Air, 8, 4);
		List<PathPoint3D> p = cave.Points;
		Assert.Equal((181, new Vector3(0, 20, 0)), (p.Count, p[0].Point));
		Assert.All(Enumerable.Range(1, p.Count - 1), i => Assert.InRange((p[i].Point - p[i - 1].Point).magnitude, 0f, 5f));
		Assert.Equal((16f, 16f), (p[0].RadiusSqr, p[p.Count - 1].RadiusSqr));
		float[] inner = p.Skip(1).Take(p.Count - 2).Select(q => q.RadiusSqr).ToArray();
		Assert.All(inner, r => Assert.InRange(r, 8f, 20f));
		Assert.True(inner.Distinct().Count() > 1);

		List<int> cut = Enumerable.Range(0, 60).Where(y => Cutout(cave, new Vector3(0, y, 0), out _, out _)).ToList();
		Assert.True(Cutout(cave, new Vector3(0, 20, 0), out BlockValue bv, out sbyte density));
		Assert.Equal((BlockValue.Air, (sbyte)127), (bv, density));
		Assert.True(Cutout(cave, new Vector3(0, 19, 0), out bv, out _));
		Assert.Equal(Block.GetBlockValue("water"), bv);
		Assert.False(Cutout(cave, new Vector3(0, 20, 200), out _, out _));
		List<int> deco = cave.GetDecorationPositions(0, 0);
		Assert.NotEmpty(deco);
		Assert.Subset(cut.ToHashSet(), deco.ToHashSet());
		Assert.DoesNotContain(20, deco);
	}

	private static bool Cutout(CaveAbstract cave, Vector3 point, out BlockValue bv, out sbyte density)
	{
		float height = 0f;
		bv = Block.GetBlockValue("stone");
		density = MarchingCubes.DensityTerrain;
		return cave.CalculateCutout(point, ref height, 0f, ref bv, ref density);
	}
}
