/// <summary>Adds Value to the stat.</summary>
public class StatModifierModifyValue : StatModifier
{
	public override EnumStatModifierClassId ClassId
	{
		get
		{
			return EnumStatModifierClassId.StatModifierModifyValue;
		}
	}
}
