/// <summary>Sets the stat to Value.</summary>
public class StatModifierSetValue : StatModifier
{
	public override EnumStatModifierClassId ClassId
	{
		get
		{
			return EnumStatModifierClassId.StatModifierSetValue;
		}
	}
}
