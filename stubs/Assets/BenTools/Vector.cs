// Voronoi library stand-in: a point of the graph (a site or a vertex).
using UnityEngine;

namespace BenTools.Mathematics
{
	public class Vector
	{
		internal readonly double X;

		internal readonly double Y;

		internal Vector(double x, double y)
		{
			X = x;
			Y = y;
		}

		public Vector(Vector2 v) : this(v.x, v.y)
		{
		}

		public Vector2 ToVector2() => new Vector2((float)X, (float)Y);
	}
}
