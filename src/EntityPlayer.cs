using UnityEngine;

/// <summary>A player: the toolbelt (inventory), the bag, the level with its experience, and the crafting skills.</summary>
public class EntityPlayer : EntityAlive
{
	public int entityId;

	public int belongsPlayerId;

	public Inventory bag = new Inventory();

	public Skills Skills = new Skills();

	public int Level = 1;

	public int Experience;

	public int GetLevel()
	{
		return Level;
	}

	public void AddExp(int _exp)
	{
		Experience += _exp;
		Log.Out("{0} gains {1} experience: {2}", name, _exp, Experience);
	}

	public Vector3 GetPosition()
	{
		return transform.position;
	}
}
