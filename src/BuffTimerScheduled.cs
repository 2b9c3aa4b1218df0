/// <summary>A timer of Duration world ticks (1000 an hour) of the game's clock from when it was made.</summary>
public class BuffTimerScheduled : BuffTimer
{
	public int Duration;

	private readonly ulong startTicks = GameTimer.Instance.ticks;

	public BuffTimerScheduled(int _duration)
	{
		Duration = _duration;
	}

	public int TimeLeft
	{
		get
		{
			return System.Math.Max(0, Duration - (int)(GameTimer.Instance.ticks - startTicks));
		}
	}

	public override bool HasRunOut()
	{
		return TimeLeft <= 0;
	}
}
