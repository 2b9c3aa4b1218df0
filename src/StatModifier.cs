/// <summary>What a buff does to one stat, by Value, for as long as its timer runs; ClassId names the kind.</summary>
public abstract class StatModifier
{
	public Stat Stat;

	public BuffTimer Timer = BuffTimer.Null;

	public float Value;

	public abstract EnumStatModifierClassId ClassId { get; }
}
