// Voronoi library stand-in: an edge between two sites' regions; an infinite end has no vertex (NaN).
namespace BenTools.Mathematics
{
	public class VoronoiEdge
	{
		public Vector LeftData;

		public Vector RightData;

		public Vector VVertexA;

		public Vector VVertexB;

		public bool IsInfinite => double.IsNaN(VVertexA.X) && double.IsNaN(VVertexB.X);

		public bool IsPartlyInfinite => double.IsNaN(VVertexA.X) != double.IsNaN(VVertexB.X);
	}
}
