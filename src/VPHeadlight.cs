/*
 * Vehicle headlight part that shows its light object only while it is switched on and its battery
 * reports power. Switch events change IsOn and play a click, while battery events set Powered.
 * Each Update reads the light-intensity attribute of the parent part's item and clamps it into the
 * Light's 0.01 to 4 range. While the light is on, Update requests a battery discharge that scales
 * with that intensity.
 */
using UnityEngine;

public class VPHeadlight : VehiclePart
{
	private bool IsOn;
	private bool Powered;
	private Light light;
	private Transform tf;
	private float lightIntensity;
	private float PowerUse;

	public VPHeadlight()
	{
		PowerUse = 12f;
		IsOn = false;
		Powered = false;
	}


	public enum Event
	{
		Toggle,
		NeedsPower,
		On,
		Off,
	}


	public virtual void InitPrefabConnections()
	{
		tf = GetTransform();
		light = tf.GetComponent<Light>();
	}


	public void HandleEvent(Event _event)
	{
		switch (_event)
		{
			case Event.Toggle:
				PlaySound();
				// Toggle always plays the click, while On and Off play it only when the state
				// actually changes.
				IsOn = !IsOn;
				break;
			case Event.On:
				if (!IsOn)
					PlaySound();
				IsOn = true;
				break;
			case Event.Off:
				if (IsOn)
					PlaySound();
				IsOn = false;
				break;
		}
	}


	public void HandleEvent(VPHeadlight _headlight, VPBattery.Event _event)
	{
		switch (_event)
		{
			case VPBattery.Event.PowerRemoved:
				Powered = false;
				break;
			case VPBattery.Event.PowerCharged:
				Powered = true;
				break;
			case VPBattery.Event.PowerDepleted:
				Powered = false;
				break;
		}
	}


	public override void Update(float _dt)
	{
		if (IsBroken())
		{
			// deactivate in case it was active when it broke
			if (IsOn)
			{
				IsOn = false;
				if (tf != null)
					tf.gameObject.SetActive(IsOn);
			}
			return;
		}
		
		// The transform and Light are bound lazily on first use. If the transform still can't be
		// found, the whole update is skipped.
		if (tf == null)
			InitPrefabConnections();
		
		if (tf == null)
			return;

		// Update light depending on Headlight Intensity quality
		lightIntensity = Mathf.Clamp(AttributeBase.GetVal<AttributeLightIntensity>(vehicle.GetPartItemValueByTag(GetParentPartTag()), 0f) * 4f, 0.01f, 4f);
		if (light != null)
		{
			// Update intensity only when changed
			if (light.intensity != lightIntensity)
			{
				light.intensity = lightIntensity;
			}
		}
		// Power draw scales with intensity: an attribute of 0.5 gives intensity 2 and PowerUse 6,
		// and full intensity 4 gives 12.
		PowerUse = 12f * (lightIntensity / 4f);

		if (IsOn)
		    vehicle.EmitEvent(this, VehiclePart.Event.DischargeBattery, PowerUse);

		// The light object is active only when it is both on and powered. It is compared first so
		// that SetActive runs only on a change.
		if (tf.gameObject.activeInHierarchy != (IsOn && Powered))
			tf.gameObject.SetActive(IsOn && Powered);
	}


	void PlaySound()
	{
		if (vehicle.entity != null && !vehicle.entity.isEntityRemote)
		{
			vehicle.entity.PlayOneShot("UseActions/flashlight_toggle");
		}
	}
}
