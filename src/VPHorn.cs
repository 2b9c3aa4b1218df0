/*
 * Horn part that, unless broken, plays the sound named by its "sound_honk" property when it honks,
 * and only on a non-remote entity.
 */
using UnityEngine;

public class VPHorn : VehiclePart
{
	public enum Action
	{
		Honk,
	}


	public VPHorn()
	{
	}


	public void HandleEvent(Action _event)
	{
		if (IsBroken())
			return;
		switch (_event)
		{
			case Action.Honk:
				Honk(properties.Values["sound_honk"]);
				break;
			default:
				break;
		}
	}

	void Honk(string _sound)
	{
		if (vehicle.entity != null)
		{
			if (!vehicle.entity.isEntityRemote)
			{
				vehicle.entity.PlayOneShot(_sound);
			}
		}
	}	
}
