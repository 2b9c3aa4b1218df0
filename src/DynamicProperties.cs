using System.Collections.Generic;

/// <summary>
/// Named string values read from the game's XML data, e.g. "Arrow.DamageBonus.head" = "1.5".
/// </summary>
public class DynamicProperties
{
	public Dictionary<string, string> Values = new Dictionary<string, string>();
}
