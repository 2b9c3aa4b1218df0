using UnityEngine;

/// <summary>A timer of Duration seconds from when it was made.</summary>
public class BuffTimerDuration : BuffTimer
{
	public float Duration;

	private readonly float startTime = Time.time;

	public BuffTimerDuration(float _duration)
	{
		Duration = _duration;
	}

	public float TimeLeft
	{
		get
		{
			return Mathf.Max(0f, Duration - (Time.time - startTime));
		}
	}

	public override bool HasRunOut()
	{
		return TimeLeft <= 0f;
	}
}
