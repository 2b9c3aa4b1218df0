/// <summary>When a buff or a stat modifier ends; Null is no timer: it never runs out.</summary>
public class BuffTimer
{
	public static readonly BuffTimer Null = new BuffTimer();

	public virtual bool HasRunOut()
	{
		return false;
	}
}
