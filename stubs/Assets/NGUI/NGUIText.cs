// NGUI stand-in: text settings; only the alignment enum is used.
public static class NGUIText
{
	public enum Alignment
	{
		Left,
	}
}
