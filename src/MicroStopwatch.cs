using System.Diagnostics;

/// <summary>A stopwatch that also reads in microseconds; it starts stopped unless told to start.</summary>
public class MicroStopwatch : Stopwatch
{
	public MicroStopwatch()
	{
	}

	public MicroStopwatch(bool _bStart)
	{
		if (_bStart)
		{
			Start();
		}
	}

	public long ElapsedMicroseconds
	{
		get
		{
			return ElapsedTicks * 1000000L / Frequency;
		}
	}

	public void ResetAndRestart()
	{
		Restart();
	}
}
