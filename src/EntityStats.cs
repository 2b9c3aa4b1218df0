/*
 * Holds an entity's stats as Stat fields and its list of buffs; AddBuff appends a buff and then
 * tells each registered listener, in the order the listeners were added.
 */
using System.Collections.Generic;

/// <summary>An entity's stats and the buffs it has.</summary>
public class EntityStats
{
	public Stat Health = new Stat(100f, 100f);

	public Stat Stamina = new Stat(100f, 100f);

	public Stat Gassiness = new Stat(0f, 100f);

	public Stat Sickness = new Stat(0f, 100f);

	public Stat SpeedModifier = new Stat(1f, 1f);

	public Stat Wellness = new Stat(100f, 100f);

	public Stat CoreTemp = new Stat(70f, 130f);

	public Stat Food = new Stat(100f, 100f);

	public Stat Water = new Stat(100f, 100f);

	public readonly List<Buff> Buffs = new List<Buff>();

	/// <summary>Told of each buff added.</summary>
	public readonly List<IEntityBuffsChanged> buffChangedDelegates = new List<IEntityBuffsChanged>();

	public void AddBuff(Buff _buff)
	{
		Buffs.Add(_buff);
		// Iterating over a copy lets a listener add or remove listeners inside EntityBuffAdded
		// without breaking the loop; such changes take effect from the next buff.
		foreach (IEntityBuffsChanged listener in buffChangedDelegates.ToArray())
		{
			listener.EntityBuffAdded(_buff);
		}
	}

	public void AddBuffChangedDelegate(IEntityBuffsChanged _listener)
	{
		buffChangedDelegates.Add(_listener);
	}

	public void RemoveBuffChangedDelegate(IEntityBuffsChanged _listener)
	{
		buffChangedDelegates.Remove(_listener);
	}
}
