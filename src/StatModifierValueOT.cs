/// <summary>Adds Value to the stat every Frequency seconds (value over time).</summary>
public class StatModifierValueOT : StatModifier
{
	public float Frequency;

	public override EnumStatModifierClassId ClassId
	{
		get
		{
			return EnumStatModifierClassId.StatModifierValueOT;
		}
	}
}
