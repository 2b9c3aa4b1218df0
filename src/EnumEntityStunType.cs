/// <summary>
/// The stun kinds an entity may take: None, Prone or Kneel.
/// </summary>
public enum EnumEntityStunType
{
	None,
	Prone,
	Kneel,
}
