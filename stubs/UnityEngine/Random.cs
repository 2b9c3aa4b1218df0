// Engine stand-in: the engine's random numbers, which can be seeded.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random rnd = new System.Random();

		public static int seed
		{
			set { rnd = new System.Random(value); }
		}

		public static float value => (float)rnd.NextDouble();

		public static int Range(int min, int max) => max <= min ? min : rnd.Next(min, max);

		public static float Range(float min, float max) => min + (max - min) * value;
	}
}
