/// <summary>Multiplies the stat by Value.</summary>
public class StatModifierMulValue : StatModifier
{
	public override EnumStatModifierClassId ClassId
	{
		get
		{
			return EnumStatModifierClassId.StatModifierMulValue;
		}
	}
}
