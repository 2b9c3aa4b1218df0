using UnityEngine;

/// <summary>The entity of a vehicle: it updates the vehicle's parts each frame.</summary>
public class EntityVehicle : Entity
{
	public Vehicle vehicle;

	private void Awake()
	{
		vehicle = new Vehicle(this);
	}

	private void Update()
	{
		vehicle.Update(Time.deltaTime);
	}
}
