using UnityEngine;

/// <summary>The vehicle's battery: parts that draw power discharge it, per second.</summary>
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
			charge = Mathf.Max(0f, charge - _arg * Time.deltaTime);
		}
	}
}
