/// <summary>What an entity's body has suffered; here the stun it is in.</summary>
public class BodyDamage
{
	public EnumEntityStunType CurrentStun;
}
