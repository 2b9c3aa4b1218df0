/// <summary>A value read from the game's data.</summary>
public class DataItem<T>
{
	public T Value;

	public DataItem()
	{
	}

	public DataItem(T _value)
	{
		Value = _value;
	}
}
