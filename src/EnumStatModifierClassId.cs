/// <summary>The kinds of stat modifier.</summary>
public enum EnumStatModifierClassId
{
	StatModifierValueOT,
	StatModifierSetValue,
	StatModifierModifyValue,
	StatModifierMulValue,
	StatModifierMax
}
