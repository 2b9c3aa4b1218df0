using UnityEngine;

/// <summary>A timer that has passed once its seconds are over since it was made or last reset.</summary>
public class CountdownTimer
{
	private readonly float seconds;

	private float start;

	public CountdownTimer(float _seconds)
	{
		seconds = _seconds;
		Reset();
	}

	public bool HasPassed()
	{
		return Time.time - start >= seconds;
	}

	public void Reset()
	{
		start = Time.time;
	}
}
