// Voronoi library stand-in: the Voronoi graph of a set of points, by clipping each site's region with the bisectors of the others.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BenTools.Mathematics
{
	public static class Fortune
	{
		private const double Far = 1e7;

		/// <summary>A corner of a clipped region: the two lines that meet there (a site index, or -1 for the outer box).</summary>
		private struct Corner
		{
			public double X, Y;
			public int LineA, LineB;
		}

		public static VoronoiGraph ComputeVoronoiGraph(IEnumerable<Vector> points)
		{
			Vector[] sites = points.ToArray();
			VoronoiGraph graph = new VoronoiGraph();
			Dictionary<(int, int, int), Vector> vertices = new Dictionary<(int, int, int), Vector>();
			Vector infinite = new Vector(double.NaN, double.NaN);
			for (int i = 0; i < sites.Length; i++)
			{
				List<Corner> region = new List<Corner>
				{
					new Corner { X = -Far, Y = -Far, LineA = -1, LineB = -1 }, new Corner { X = Far, Y = -Far, LineA = -1, LineB = -1 },
					new Corner { X = Far, Y = Far, LineA = -1, LineB = -1 }, new Corner { X = -Far, Y = Far, LineA = -1, LineB = -1 }
				};
				// The edge from corner k to k+1 lies on line edgeLine[k].
				List<int> edgeLine = new List<int> { -1, -1, -1, -1 };
				for (int j = 0; j < sites.Length && region.Count > 0; j++)
				{
					if (j != i && (sites[j].X != sites[i].X || sites[j].Y != sites[i].Y))
					{
						Clip(sites, i, j, ref region, ref edgeLine);
					}
				}
				for (int k = 0; k < region.Count; k++)
				{
					int j = edgeLine[k];
					if (j <= i)
					{
						continue;
					}
					Corner a = region[k];
					Corner b = region[(k + 1) % region.Count];
					graph.Edges.Add(new VoronoiEdge { LeftData = sites[i], RightData = sites[j], VVertexA = Vertex(sites, i, a, vertices, graph, infinite), VVertexB = Vertex(sites, i, b, vertices, graph, infinite) });
				}
			}
			return graph;
		}

		/// <summary>Keeps the part of site i's region nearer to i than to j.</summary>
		private static void Clip(Vector[] s, int i, int j, ref List<Corner> region, ref List<int> edgeLine)
		{
			double nx = s[j].X - s[i].X, ny = s[j].Y - s[i].Y;
			double c = (s[j].X * s[j].X + s[j].Y * s[j].Y - s[i].X * s[i].X - s[i].Y * s[i].Y) / 2.0;
			List<Corner> outCorners = new List<Corner>();
			List<int> outLines = new List<int>();
			int n = region.Count;
			for (int k = 0; k < n; k++)
			{
				Corner p = region[k], q = region[(k + 1) % n];
				double dp = nx * p.X + ny * p.Y - c, dq = nx * q.X + ny * q.Y - c;
				if (dp <= 0)
				{
					outCorners.Add(p);
					outLines.Add(edgeLine[k]);
				}
				if ((dp < 0 && dq > 0) || (dp > 0 && dq < 0))
				{
					double t = dp / (dp - dq);
					Corner m = new Corner { X = p.X + t * (q.X - p.X), Y = p.Y + t * (q.Y - p.Y), LineA = edgeLine[k], LineB = j };
					outCorners.Add(m);
					// Leaving the kept side, the new edge runs along the bisector with j; entering, along the old edge.
					outLines.Add(dp < 0 ? j : edgeLine[k]);
				}
			}
			region = outCorners;
			edgeLine = outLines;
		}

		/// <summary>One Vector per vertex: the centre of the circle through the three sites that meet there.</summary>
		private static Vector Vertex(Vector[] s, int i, Corner corner, Dictionary<(int, int, int), Vector> vertices, VoronoiGraph graph, Vector infinite)
		{
			if (corner.LineA < 0 || corner.LineB < 0)
			{
				return infinite;
			}
			int[] t = new[] { i, corner.LineA, corner.LineB };
			Array.Sort(t);
			if (!vertices.TryGetValue((t[0], t[1], t[2]), out Vector v))
			{
				double ax = s[t[0]].X, ay = s[t[0]].Y, bx = s[t[1]].X, by = s[t[1]].Y, cx = s[t[2]].X, cy = s[t[2]].Y;
				double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
				double a2 = ax * ax + ay * ay, b2 = bx * bx + by * by, c2 = cx * cx + cy * cy;
				v = new Vector((a2 * (by - cy) + b2 * (cy - ay) + c2 * (ay - by)) / d, (a2 * (cx - bx) + b2 * (ax - cx) + c2 * (bx - ax)) / d);
				vertices.Add((t[0], t[1], t[2]), v);
				graph.Corners.Add(v);
			}
			return v;
		}
	}
}
