/// <summary>
/// IsLeg in the extensions relies on the four leg members staying consecutive.
/// </summary>
public enum EnumBodyPartHit
{
	None,
	Head,
	LeftUpperArm,
	LeftLowerArm,
	RightUpperArm,
	RightLowerArm,
	LeftUpperLeg,
	LeftLowerLeg,
	RightUpperLeg,
	RightLowerLeg,
}
