/// <summary>A living entity: its health, how it walks and climbs, its body damage and what it holds.</summary>
public class EntityAlive : Entity
{
	public int Health = 100;

	public int MaxHealth = 100;

	/// <summary>The time of death, in world ticks.</summary>
	public int deathTime;

	public int walkType;

	public bool Climbing;

	public bool isInElevator;

	public float speedVertical;

	public bool RootMotion;

	public BodyDamage bodyDamage = new BodyDamage();

	public Inventory inventory = new Inventory();

	public virtual string GetRightHandTransformName()
	{
		return "RightHand";
	}

	public int GetWalkType()
	{
		return walkType;
	}

	public bool IsInElevator()
	{
		return isInElevator;
	}

	public int GetMaxHealth()
	{
		return MaxHealth;
	}

	public void SetDeathTime(int _time)
	{
		deathTime = _time;
	}

	public bool IsDead()
	{
		return Health <= 0;
	}

	public bool IsAlive()
	{
		return !IsDead();
	}
}
