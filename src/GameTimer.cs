/// <summary>The game's clock: ticks, 20 a second, counted while a game runs.</summary>
public class GameTimer
{
	public static readonly GameTimer Instance = new GameTimer();

	public ulong ticks;

	private float secondsLeft;

	/// <summary>Advances the clock by a frame's time.</summary>
	public void Advance(float _deltaTime)
	{
		secondsLeft += _deltaTime;
		while (secondsLeft >= 0.05f)
		{
			secondsLeft -= 0.05f;
			ticks++;
		}
	}
}
