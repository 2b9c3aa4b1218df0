/// <summary>What may be placed on a column: everything, small decorations only, only what grows on slopes, nothing (too steep, or taken).</summary>
public enum EnumDecoAllowed
{
	Everything,
	NoBigOnlySmall,
	OnlySloped,
	TooSteep,
	NoBigNoSmall
}
