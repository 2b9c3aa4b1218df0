using UnityEngine;

/// <summary>
/// A working part of a vehicle (light, horn, battery), set up from its properties: "transform"
/// (the path of its object under the vehicle) and "parent_part" (the tag of the installed item it
/// belongs to, which also wears out).
/// </summary>
public class VehiclePart
{
	public enum Event
	{
		DischargeBattery,
	}

	public Vehicle vehicle;

	public DynamicProperties properties = new DynamicProperties();

	public virtual void Update(float _dt)
	{
	}

	public virtual void HandleEvent(VehiclePart _from, Event _event, float _arg)
	{
	}

	/// <summary>Broken while its item is missing or worn out.</summary>
	public bool IsBroken()
	{
		ItemValue itemValue = vehicle.GetPartItemValueByTag(GetParentPartTag());
		return itemValue == null || itemValue.UseTimes >= itemValue.MaxUseTimes;
	}

	public Transform GetTransform()
	{
		return vehicle.entity.transform.Find(properties.Values["transform"]);
	}

	public string GetParentPartTag()
	{
		return properties.Values["parent_part"];
	}
}
