/// <summary>
/// A source of random whole numbers in a range from lo to hi.
/// </summary>
public interface IRandom
{
	int RandomRange(int lo, int hi);
}
