/*
 * Holds a vehicle's entity, its parts and its installed items by tag, and drives the parts. Update
 * passes the frame time to each part in the order the parts were added. EmitEvent hands every
 * event to all parts, the sender included.
 */
using System.Collections.Generic;

/// <summary>A vehicle: its entity, its working parts and the items installed in it by tag.</summary>
public class Vehicle
{
	public Entity entity;

	public List<VehiclePart> parts = new List<VehiclePart>();

	public Dictionary<string, ItemValue> partItems = new Dictionary<string, ItemValue>();

	public Vehicle(Entity _entity)
	{
		entity = _entity;
	}

	public T AddPart<T>(T _part, params string[] _properties) where T : VehiclePart
	{
		_part.vehicle = this;
		// Properties come as name/value pairs, so ("transform", "Body/Light") sets one property,
		// and an odd trailing name is skipped.
		for (int i = 0; i + 1 < _properties.Length; i += 2)
		{
			_part.properties.Values[_properties[i]] = _properties[i + 1];
		}
		parts.Add(_part);
		return _part;
	}

	public T FindPart<T>() where T : VehiclePart
	{
		// Returns the first part of type T or of a subclass, or null when there is none.
		return parts.Find(p => p is T) as T;
	}

	public ItemValue GetPartItemValueByTag(string _tag)
	{
		// A missing tag leaves the value null, which IsBroken treats as broken.
		partItems.TryGetValue(_tag, out ItemValue itemValue);
		return itemValue;
	}

	/// <summary>Hands a part's event to every part.</summary>
	public void EmitEvent(VehiclePart _from, VehiclePart.Event _event, float _arg)
	{
		foreach (VehiclePart part in parts)
		{
			part.HandleEvent(_from, _event, _arg);
		}
	}

	public void Update(float _dt)
	{
		foreach (VehiclePart part in parts)
		{
			part.Update(_dt);
		}
	}
}
