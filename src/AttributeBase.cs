/// <summary>An attribute of an item, e.g. a light's intensity.</summary>
public class AttributeBase
{
	public float Value;

	/// <summary>The value of the item's attribute of type T, or _default if it has none.</summary>
	public static float GetVal<T>(ItemValue _itemValue, float _default) where T : AttributeBase
	{
		if (_itemValue != null)
		{
			foreach (AttributeBase attribute in _itemValue.Attributes)
			{
				if (attribute is T)
				{
					return attribute.Value;
				}
			}
		}
		return _default;
	}
}
