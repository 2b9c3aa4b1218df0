using UnityEngine;

/// <summary>The vehicle's battery: parts that draw power discharge it, per second; it tells the lights when it holds charge and once it is empty.</summary>
public class VPBattery : VehiclePart
{
	public enum Event
	{
		PowerRemoved,
		PowerCharged,
		PowerDepleted,
	}

	public float charge = 100f;

	private bool toldCharged;

	public override void Update(float _dt)
	{
		if (charge > 0f && !toldCharged)
		{
			toldCharged = true;
			TellLights(Event.PowerCharged);
		}
	}

	public override void HandleEvent(VehiclePart _from, VehiclePart.Event _event, float _arg)
	{
		if (_event == VehiclePart.Event.DischargeBattery)
		{
			float before = charge;
			charge = Mathf.Max(0f, charge - _arg * Time.deltaTime);
			if (before > 0f && charge == 0f)
			{
				toldCharged = false;
				TellLights(Event.PowerDepleted);
			}
		}
	}

	private void TellLights(Event _event)
	{
		foreach (VehiclePart part in vehicle.parts)
		{
			(part as VPHeadlight)?.HandleEvent((VPHeadlight)part, _event);
		}
	}
}
