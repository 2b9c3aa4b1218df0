/*
 * Tests of the built scene's Vehicle entity: the headlight drawing on the battery, a broken
 * headlight, and the horn. The constructor runs one frame before finding the parts, then routes
 * Console output into a log. Sounds played show up there as "Vehicle plays <name>" lines, and
 * Sounds counts them. Dispose puts the console back before the base cleanup.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class VehicleTests : EngineTest
{
	private readonly StringWriter log = new StringWriter();
	private readonly TextWriter console = Console.Out;
	private readonly EntityVehicle entity;
	private readonly VPHeadlight headlight;
	private readonly GameObject light;

	public VehicleTests()
	{
		Scene.Build();
		EngineLoop.Frame();
		entity = Scene.Find("Vehicle").GetComponent<EntityVehicle>();
		headlight = entity.vehicle.FindPart<VPHeadlight>();
		light = Scene.Find("Vehicle/Headlight");
		// The redirect comes last, so output from scene setup stays out of the log the tests
		// count.
		Console.SetOut(log);
	}

	public override void Dispose()
	{
		Console.SetOut(console);
		base.Dispose();
	}

	private int Sounds(string name)
	{
		// Splitting on the name gives one more piece than there are matches; a log holding it
		// twice splits into three.
		return log.ToString().Split(name).Length - 1;
	}

	[Fact]
	public void HeadlightLightsWhileOnAndPoweredByTheChargedBatteryAndDrawsFromIt()
	{
		headlight.HandleEvent(VPHeadlight.Event.Toggle);
		EngineLoop.Frames(61);
		Assert.True(light.activeSelf);
		Assert.Equal(2f, light.GetComponent<Light>().intensity);
		// Sixty-one frames at 6 charge per 60 frames take 6.1 from 100, leaving 93.9.
		Assert.Equal(100f - 6f * 61 / 60, entity.vehicle.FindPart<VPBattery>().charge, 3);

		headlight.HandleEvent(headlight, VPBattery.Event.PowerRemoved);
		EngineLoop.Frame();
		Assert.False(light.activeSelf);
		headlight.HandleEvent(headlight, VPBattery.Event.PowerCharged);
		headlight.HandleEvent(VPHeadlight.Event.On);
		EngineLoop.Frame();
		Assert.True(light.activeSelf);
		headlight.HandleEvent(VPHeadlight.Event.Off);
		EngineLoop.Frame();
		Assert.False(light.activeSelf);
		Assert.Equal(2, Sounds("Vehicle plays UseActions/flashlight_toggle"));

		headlight.HandleEvent(VPHeadlight.Event.On);
		// Seventeen seconds at 6 per second is more than the remaining charge of about 93.9 needs.
		// The battery ends at 0, and the light goes out on its own.
		EngineLoop.Frames(60 * 17);
		Assert.Equal(0f, entity.vehicle.FindPart<VPBattery>().charge);
		Assert.False(light.activeSelf);
	}

	[Fact]
	public void BrokenHeadlightGoesOffAndStaysOff()
	{
		headlight.HandleEvent(headlight, VPBattery.Event.PowerCharged);
		headlight.HandleEvent(VPHeadlight.Event.On);
		EngineLoop.Frame();
		ItemValue item = entity.vehicle.GetPartItemValueByTag("headlight");
		// Using up the headlight item turns the light off. Resetting UseTimes afterwards neither
		// relights it nor draws charge over the next five frames.
		item.UseTimes = item.MaxUseTimes;
		EngineLoop.Frame();
		Assert.False(light.activeSelf);
		float charge = entity.vehicle.FindPart<VPBattery>().charge;
		item.UseTimes = 0;
		EngineLoop.Frames(5);
		Assert.False(light.activeSelf);
		Assert.Equal(charge, entity.vehicle.FindPart<VPBattery>().charge);
	}

	[Fact]
	public void HornHonksUnlessBrokenOrRemote()
	{
		VPHorn horn = entity.vehicle.FindPart<VPHorn>();
		horn.HandleEvent(VPHorn.Action.Honk);
		Assert.Equal(1, Sounds("Vehicle plays Vehicles/horn_honk"));
		// A remote entity's honk and toggle play nothing, and neither does a horn whose part item
		// is removed. The log therefore still holds only the first sound.
		entity.isEntityRemote = true;
		horn.HandleEvent(VPHorn.Action.Honk);
		headlight.HandleEvent(VPHeadlight.Event.Toggle);
		entity.isEntityRemote = false;
		entity.vehicle.partItems.Remove("horn");
		horn.HandleEvent(VPHorn.Action.Honk);
		Assert.Equal(1, Sounds("Vehicle plays"));
	}
}
