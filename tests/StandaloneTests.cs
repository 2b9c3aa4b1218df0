/*
 * Tests for engine pieces that can be checked without the vehicle or world setup. The first five
 * build plain objects: SDF tag files round-tripped through a temp file, prefixed damage-multiplier
 * properties and their binary copy, box geometry, a set, and a random range. The FPS test advances
 * time through EngineLoop. The temporary-object and fuel-gauge tests call Scene.Build first and
 * look their components up by scene path. Each test makes its own objects, so no state passes
 * between them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SDF;
using UnityEngine;
using Xunit;

public class StandaloneTests : EngineTest
{
	[Fact]
	public void SdfTagsRoundTripAndOverwrite()
	{
		// A GUID in the name gives each run its own file, so two test processes never write the
		// same path.
		string path = Path.Combine(Path.GetTempPath(), "sdf-" + System.Guid.NewGuid() + ".sdf");
		var tags = new Dictionary<string, SdfTag>
		{
			["i"] = new SdfInt("i", -7),
			["f"] = new SdfFloat("f", 2.5f),
			["b"] = new SdfBool("b", true),
			["s"] = new SdfString("s", "héllo"),
			["bin"] = new SdfBinary("bin", "raw"),
			["bytes"] = new SdfByteArray("bytes", new byte[] { 1, 2, 255 }),
		};
		using (FileStream fs = File.Create(path))
		{
			SdfWriter.Write(fs, tags);
		}
		Dictionary<string, SdfTag> read;
		using (FileStream fs = File.OpenRead(path))
		{
			read = SdfReader.Read(fs);
		}
		// The keys are sorted before comparing, so the test does not depend on the order the
		// reader fills its dictionary.
		Assert.Equal(new[] { "b", "bin", "bytes", "f", "i", "s" }, read.Keys.OrderBy(k => k));
		// The tag type is checked alongside the value, because an int and another numeric tag
		// could box the same number; the (object) cast makes the tuple types match the boxed
		// Value.
		Assert.Equal((SdfTagType.Int, (object)(-7)), (read["i"].TagType, read["i"].Value));
		Assert.Equal(2.5f, read["f"].Value);
		Assert.Equal(true, read["b"].Value);
		Assert.Equal("héllo", read["s"].Value);
		// A binary tag built from a string reads back typed Binary, not String, so the two
		// string-carrying kinds stay apart.
		Assert.Equal((SdfTagType.Binary, (object)"raw"), (read["bin"].TagType, read["bin"].Value));
		Assert.Equal(new byte[] { 1, 2, 255 }, read["bytes"].Value);

		// FileMode.Open does not truncate, so SetLength(0) empties the file; the reread then shows
		// that a rewrite leaves only the new single tag and no bytes of the six-tag file.
		using (FileStream fs = File.Open(path, FileMode.Open))
		{
			fs.SetLength(0);
			SdfWriter.Write(fs, new Dictionary<string, SdfTag> { ["i"] = new SdfInt("i", 1) });
		}
		using (FileStream fs = File.OpenRead(path))
		{
			Assert.Equal(new[] { "i" }, SdfReader.Read(fs).Keys);
		}
		File.Delete(path);
	}

	[Fact]
	public void DamageMultiplierReadsPrefixedKeysAndRoundTrips()
	{
		DynamicProperties props = new DynamicProperties();
		// Only keys under the "Arrow" prefix count: the Other entry's 9 must not reach "head", and
		// a name with no entry such as "stone" falls back to 1.
		props.Values["Arrow.DamageBonus.head"] = "2.5";
		props.Values["Arrow.DamageBonus.wood"] = "0.5";
		props.Values["Other.DamageBonus.head"] = "9";
		DamageMultiplier dm = new DamageMultiplier(props, "Arrow");
		Assert.Equal(2.5f, dm.Get("head"));
		Assert.Equal(1f, dm.Get("stone"));

		MemoryStream ms = new MemoryStream();
		dm.Write(new BinaryWriter(ms));
		// Rewinding makes Read start at the bytes Write produced; the parameterless constructor
		// gives an empty multiplier that Read fills.
		ms.Position = 0;
		DamageMultiplier copy = new DamageMultiplier();
		copy.Read(new BinaryReader(ms));
		Assert.Equal(0.5f, copy.Get("wood"));
		Assert.Equal(2.5f, copy.Get("head"));
	}

	[Fact]
	public void Rect3DContainsOverlapsAndProjects()
	{
		// The box spans 0..10 on x, 0..5 on y and 0..20 on z. Its far corner (10, 5, 20) counts as
		// inside, while y = 6 is outside.
		Rect3D box = new Rect3D(0, 0, 0, 10, 5, 20);
		Assert.True(box.Contains(new Vector3(10, 5, 20)));
		Assert.False(box.Contains(new Vector3(5, 6, 5)));
		// A Vector2 is tested against x and z, the same plane ToRect returns: (5, 15) lies within
		// 10 by 20.
		Assert.True(box.Contains(new Vector2(5, 15)));
		Assert.True(box.Overlaps(new Rect3D(9, 4, 19, 5, 5, 5)));
		// A box starting exactly at x = 10 only touches the edge and does not overlap, although
		// Contains includes that edge.
		Assert.False(box.Overlaps(new Rect3D(10, 0, 0, 5, 5, 5)));
		Assert.True(box.Overlaps(new Rect(5, 15, 1, 1)));
		Assert.Equal(new Rect(0, 0, 10, 20), box.ToRect());
		Assert.True(box == new Rect3D(box));
		Assert.True(box.Equals(new Rect3D(0, 0, 0, 10, 5, 20)));
		Assert.True(box != new Rect3D(0, 0, 1, 10, 5, 20));
	}

	[Fact]
	public void BenToolsHashSetAddRangeAddRemove()
	{
		// The input holds 3 twice, so the set keeps three members, and adding the existing 2
		// returns false.
		var set = new BenTools.Data.HashSet<int>(new[] { 3, 1, 3, 2 });
		Assert.Equal(3, set.Count);
		Assert.False(set.Add(2));
		Assert.True(set.Remove(1));
		Assert.False(set.Contains(1));
		Assert.Equal(new[] { 2, 3 }, set.OrderBy(i => i));
	}

	[Fact]
	public void DotNetRandomStaysInRange()
	{
		IRandom r = new DotNetRandom();
		// Over 300 draws of RandomRange(2, 5), exactly 2, 3 and 4 appear, so the upper bound is
		// exclusive and every value in range comes up.
		var seen = Enumerable.Range(0, 300).Select(_ => r.RandomRange(2, 5)).Distinct().OrderBy(i => i);
		Assert.Equal(new[] { 2, 3, 4 }, seen);
	}

	[Fact]
	public void FpsReportsOncePerRestartTime()
	{
		// Sixty frames make one second of engine time. A 0.5 s restart time therefore reports
		// twice, and the counter reads about 60 frames per second.
		FPS fps = new FPS(0.5f);
		int reports = 0;
		for (int i = 0; i < 60; i++)
		{
			EngineLoop.Frame();
			reports += fps.Update() ? 1 : 0;
		}
		Assert.Equal(2, reports);
		Assert.Equal(60f, fps.Counter, 1);
	}

	[Fact]
	public void TemporaryObjectIsDestroyedAfterItsLife()
	{
		Scene.Build();
		TemporaryObject t = Scene.Find("FX/TemporaryObject").GetComponent<TemporaryObject>();
		// The object survives 115 frames but is gone by 125; once destroyed, its scene path no
		// longer resolves.
		EngineLoop.Frames(115);
		Assert.False(t.isDestroyed);
		EngineLoop.Frames(10);
		Assert.True(t.isDestroyed);
		Assert.Null(Scene.Find("FX/TemporaryObject"));
	}

	[Fact]
	public void FuelGaugeTurnsNeedleBetweenLimits()
	{
		Scene.Build();
		NGuiFuelGauge g = Scene.Find("HUD/FuelGauge").GetComponent<NGuiFuelGauge>();
		// With Min 90 and Max -90, a quarter gives 90 + (-180 × 0.25) = 45. A full gauge gives
		// -90, which localEulerAngles reports as 270.
		g.MinRotation = 90;
		g.MaxRotation = -90;
		g.CurrentPercentage = 0.25f;
		Assert.Equal(45f, g.transform.localEulerAngles.z, 3);
		g.CurrentPercentage = 1f;
		Assert.Equal(270f, g.transform.localEulerAngles.z, 3);
	}

	[Fact]
	public void VehicleInputIsIdleOnlyWithNoInput()
	{
		// A new input with everything false and zero steering is idle. Setting any one of reverse,
		// brake, nonzero steering or accelerate clears it.
		Assert.True(new VehicleSimulationInput().bIsIdle);
		Assert.False(new VehicleSimulationInput { bReverse = true }.bIsIdle);
		Assert.False(new VehicleSimulationInput { bBrake = true }.bIsIdle);
		Assert.False(new VehicleSimulationInput { steering = -1 }.bIsIdle);
		Assert.False(new VehicleSimulationInput { bAccelerate = true }.bIsIdle);
	}
}
