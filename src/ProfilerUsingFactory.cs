using System;

/// <summary>Marks a profiled block with `using`; without a profiler build the block is not measured.</summary>
public static class ProfilerUsingFactory
{
	private static readonly IDisposable none = new NoProfile();

	public static IDisposable Profile(string _name)
	{
		return none;
	}

	private class NoProfile : IDisposable
	{
		public void Dispose()
		{
		}
	}
}
