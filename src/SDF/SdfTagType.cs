namespace SDF
{
	/// <summary>
	/// The kind of an SdfTag, written as the first byte of each record.
	/// </summary>
	public enum SdfTagType : byte
	{
		Float,
		Int,
		String,
		Binary,
		Bool,
		ByteArray
	}
}
