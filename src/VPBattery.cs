using UnityEngine;

/// <summary>The vehicle's battery: parts that draw power discharge it, per second; once empty it tells the lights.</summary>
public class VPBattery : VehiclePart
{
	public enum Event
	{
		PowerRemoved,
		PowerCharged,
		PowerDepleted,
	}

	public float charge = 100f;

	public override void HandleEvent(VehiclePart _from, VehiclePart.Event _event, float _arg)
	{
		if (_event == VehiclePart.Event.DischargeBattery)
		{
			float before = charge;
			charge = Mathf.Max(0f, charge - _arg * Time.deltaTime);
			if (before > 0f && charge == 0f)
			{
				foreach (VehiclePart part in vehicle.parts)
				{
					(part as VPHeadlight)?.HandleEvent((VPHeadlight)part, Event.PowerDepleted);
				}
			}
		}
	}
}
