using System.Collections.Generic;

/// <summary>A buff on an entity: its name and description, its timer and the stat modifiers it brings; expired once its timer has run out.</summary>
public class Buff
{
	public string Name;

	public string Description;

	public BuffTimer Timer = BuffTimer.Null;

	public List<StatModifier> StatModifiers = new List<StatModifier>();

	public bool Expired
	{
		get
		{
			return Timer.HasRunOut();
		}
	}
}
