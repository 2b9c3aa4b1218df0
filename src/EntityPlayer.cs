using UnityEngine;

/// <summary>A player: the toolbelt (inventory), the bag, the level with its experience, and the crafting skills.</summary>
public class EntityPlayer : EntityAlive
{
	public int entityId;

	public int belongsPlayerId;

	public Inventory bag = new Inventory();

	public Skills Skills = new Skills();

	public string EntityName;

	/// <summary>The entity the player rides, or null.</summary>
	public Entity AttachedToEntity;

	public EModelUMA emodel;

	/// <summary>What the player wears, by equipment slot.</summary>
	public ItemStack[] equipment = ItemStack.CreateArray(4);

	public int Level = 1;

	public int Experience;

	public EntityStats Stats = new EntityStats();

	public float Stamina
	{
		get
		{
			return Stats.Stamina.Value;
		}
	}

	public Stat foodStat
	{
		get
		{
			return Stats.Food;
		}
	}

	public Stat drinkStat
	{
		get
		{
			return Stats.Water;
		}
	}

	public float GetMaxStamina()
	{
		return Stats.Stamina.Max;
	}

	public int GetLevel()
	{
		return Level;
	}

	public void AddExp(int _exp)
	{
		Experience += _exp;
		Log.Out("{0} gains {1} experience: {2}", name, _exp, Experience);
	}

	/// <summary>Plays a sound once at the player, heard only here; returns the sound's id.</summary>
	public int PlayLocalOneShot(string _sound)
	{
		return GameManager.Instance.World.audioManager.PlayLocalOneShot(entityId, _sound);
	}

	public Vector3 GetPosition()
	{
		return transform.position;
	}
}
