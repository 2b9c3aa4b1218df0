public static class EnumBodyPartHitExtensions
{
	/// <summary>A lower arm or leg as its upper limb; other parts as they are.</summary>
	public static EnumBodyPartHit LowerToUpperLimb(this EnumBodyPartHit _part)
	{
		switch (_part)
		{
			case EnumBodyPartHit.LeftLowerArm:
				return EnumBodyPartHit.LeftUpperArm;
			case EnumBodyPartHit.RightLowerArm:
				return EnumBodyPartHit.RightUpperArm;
			case EnumBodyPartHit.LeftLowerLeg:
				return EnumBodyPartHit.LeftUpperLeg;
			case EnumBodyPartHit.RightLowerLeg:
				return EnumBodyPartHit.RightUpperLeg;
		}
		return _part;
	}

	public static bool IsLeg(this EnumBodyPartHit _part)
	{
		return _part >= EnumBodyPartHit.LeftUpperLeg && _part <= EnumBodyPartHit.RightLowerLeg;
	}
}
