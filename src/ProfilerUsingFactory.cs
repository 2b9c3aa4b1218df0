using System;

/// <summary>Marks a profiled block with `using`: its time goes to the profiler under its name.</summary>
public static class ProfilerUsingFactory
{
	public static IDisposable Profile(string _name)
	{
		return new Block(_name);
	}

	private class Block : IDisposable
	{
		private readonly string name;

		private readonly MicroStopwatch sw = new MicroStopwatch(true);

		public Block(string _name)
		{
			name = _name;
		}

		public void Dispose()
		{
			ProfilerTFP.Add(name, sw.ElapsedMicroseconds);
		}
	}
}
