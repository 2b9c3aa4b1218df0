using System.Collections.Generic;

/// <summary>One item: how far it is worn and the attributes it has.</summary>
public class ItemValue
{
	public int UseTimes;

	public int MaxUseTimes;

	public List<AttributeBase> Attributes = new List<AttributeBase>();
}
