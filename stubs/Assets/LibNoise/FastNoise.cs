// LibNoise stand-in: seeded gradient (Perlin) noise, octaves summed at half the amplitude each (six by default).
using System;

namespace LibNoise
{
	public class FastNoise : IModule
	{
		private const double Lacunarity = 2.0;

		private const double Persistence = 0.5;

		private readonly int[] perm = new int[512];

		public double Frequency { get; set; } = 1.0;

		public int OctaveCount { get; set; } = 6;

		public FastNoise(int seed)
		{
			int[] p = new int[256];
			for (int i = 0; i < 256; i++)
			{
				p[i] = i;
			}
			Random random = new Random(seed);
			for (int i = 255; i > 0; i--)
			{
				int j = random.Next(i + 1);
				(p[i], p[j]) = (p[j], p[i]);
			}
			for (int i = 0; i < 512; i++)
			{
				perm[i] = p[i & 255];
			}
		}

		public double GetValue(double x, double y, double z)
		{
			double value = 0.0;
			double amplitude = 1.0;
			x *= Frequency;
			y *= Frequency;
			z *= Frequency;
			for (int o = 0; o < OctaveCount; o++)
			{
				value += Gradient(x, y, z) * amplitude;
				x *= Lacunarity;
				y *= Lacunarity;
				z *= Lacunarity;
				amplitude *= Persistence;
			}
			return value;
		}

		private double Gradient(double x, double y, double z)
		{
			int xi = (int)Math.Floor(x) & 255, yi = (int)Math.Floor(y) & 255, zi = (int)Math.Floor(z) & 255;
			x -= Math.Floor(x);
			y -= Math.Floor(y);
			z -= Math.Floor(z);
			double u = Fade(x), v = Fade(y), w = Fade(z);
			int a = perm[xi] + yi, aa = perm[a] + zi, ab = perm[a + 1] + zi;
			int b = perm[xi + 1] + yi, ba = perm[b] + zi, bb = perm[b + 1] + zi;
			return Lerp(w,
				Lerp(v, Lerp(u, Grad(perm[aa], x, y, z), Grad(perm[ba], x - 1, y, z)),
					Lerp(u, Grad(perm[ab], x, y - 1, z), Grad(perm[bb], x - 1, y - 1, z))),
				Lerp(v, Lerp(u, Grad(perm[aa + 1], x, y, z - 1), Grad(perm[ba + 1], x - 1, y, z - 1)),
					Lerp(u, Grad(perm[ab + 1], x, y - 1, z - 1), Grad(perm[bb + 1], x - 1, y - 1, z - 1))));
		}

		private static double Fade(double t) => t * t * t * (t * (t * 6 - 15) + 10);

		private static double Lerp(double t, double a, double b) => a + t * (b - a);

		private static double Grad(int hash, double x, double y, double z)
		{
			int h = hash & 15;
			double u = h < 8 ? x : y;
			double v = h < 4 ? y : h == 12 || h == 14 ? x : z;
			return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
		}
	}
}
