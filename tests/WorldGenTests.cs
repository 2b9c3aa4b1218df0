using System.Linq;
using Xunit;

public class WorldGenTests
{
	private static float[] Field(int seed)
	{
		NoiseMap map = new NoiseMap();
		map.SetSeed(seed);
		return Enumerable.Range(0, 400).Select(i => map.GetValue(i % 20 * 3.7f, i / 20 * 3.7f)).ToArray();
	}

	[Fact]
	public void NoiseIsInUnitRangeAndFollowsTheSeed()
	{
		float[] a = Field(7);
		Assert.All(a, v => Assert.InRange(v, 0f, 1f));
		Assert.Contains(a, v => v > 0.2f);
		Assert.Equal(a, Field(7));
		Assert.NotEqual(a, Field(8));
	}
}
