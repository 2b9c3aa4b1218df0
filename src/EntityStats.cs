using System.Collections.Generic;

/// <summary>An entity's stats; it tells its listeners of buff changes.</summary>
public class EntityStats
{
	public List<IEntityBuffsChanged> buffChangedDelegates = new List<IEntityBuffsChanged>();

	public void AddBuffChangedDelegate(IEntityBuffsChanged _listener)
	{
		buffChangedDelegates.Add(_listener);
	}

	public void RemoveBuffChangedDelegate(IEntityBuffsChanged _listener)
	{
		buffChangedDelegates.Remove(_listener);
	}
}
