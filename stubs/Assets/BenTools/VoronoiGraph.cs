// Voronoi library stand-in: the graph's edges and its finite vertices (corners).
using BenTools.Data;

namespace BenTools.Mathematics
{
	public class VoronoiGraph
	{
		public HashSet<VoronoiEdge> Edges = new HashSet<VoronoiEdge>();

		public HashSet<Vector> Corners = new HashSet<Vector>();
	}
}
