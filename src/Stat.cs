/// <summary>One stat of an entity (health, stamina, food, wellness...): its value, its maximum and the value it started with.</summary>
public class Stat
{
	public float Value;

	public float Max;

	public float OriginalValue;

	public Stat(float _value, float _max)
	{
		Value = OriginalValue = _value;
		Max = _max;
	}

	/// <summary>How full the stat is, from 0 to 1.</summary>
	public float GetLifeLevelFraction()
	{
		return Value / Max;
	}
}
