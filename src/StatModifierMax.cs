/// <summary>Sets the stat's maximum to Value.</summary>
public class StatModifierMax : StatModifier
{
	public override EnumStatModifierClassId ClassId
	{
		get
		{
			return EnumStatModifierClassId.StatModifierMax;
		}
	}
}
