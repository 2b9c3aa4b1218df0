/*
 * Generates one cell of the random world grid and then answers queries about it. The cell's
 * polygon comes from a Voronoi diagram of jittered biome sites; the cell also gets a hub
 * settlement, highways to its exits, wilderness prefab lots with foot paths, and caves. The
 * constructor seeds a per-cell random source from the grid position and picks rules.
 * GenerateVoronoiGraph then builds the sides and exit points that GenerateDetails reads, so it
 * must run first; GenerateDetails fills the cell-wide lists of paths, lots and caves. For each
 * chunk, CalculateChunkDetails copies the overlapping items into the current lists, which the lot,
 * path, trimming and cave queries read until the next chunk replaces them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BenTools.Mathematics;
using RWG;
using UnityEngine;

public class HubCell
{
	/// <summary>
	/// One side of this cell's polygon, in world units truncated to integers. LeftPoint and
	/// RightPoint are the two sites the side separates, with LeftPoint set to this cell's own site.
	/// PointA and PointB are the side's end vertices, which CalculateEdges may swap so that
	/// consecutive sides join end to start.
	/// </summary>
	public struct Edge
	{
		public Vector2i LeftPoint;

		public Vector2i RightPoint;

		public Vector2i PointA;

		public Vector2i PointB;

		/// <summary>
		/// Average of the two sites and the two vertices, truncated to integers.
		/// </summary>
		public Vector2i MidPoint;

		/// <summary>
		/// Where a road crosses this side: MidPoint, or PointA or PointB when MidPoint falls beyond
		/// both vertices on one axis; see CalculateEdges.
		/// </summary>
		public Vector2i RoadMidPoint;

		/// <summary>
		/// Squared distance between the two sites, not the plain length.
		/// </summary>
		public float LRDistance;

		/// <summary>
		/// Squared length of the side; IsExitEdge compares it with 250000, which is a side of 500
		/// units.
		/// </summary>
		public float ABDistance;
	}

	public struct Exit
	{
		public Vector2 Point;

		public bool Used;
	}

	public enum BiomeCellType
	{
		default_hub,
		city,
		rural,
		town
	}

	public enum TownshipType
	{
		None,
		City,
		Town,
		Rural,
		Wilderness,
		Any
	}

	public enum LotType
	{
		None,
		CityBlock,
		Residential,
		Commercial,
		Industrial,
		Farm,
		Government,
		Any
	}

	/// <summary>
	/// Result of GetPathInfoFromPoint. HasData stays false unless some segment came closer than
	/// 1E+06 squared units, and distance then keeps that starting value.
	/// </summary>
	public struct PathInfo
	{
		public bool HasData;

		public PathAbstract path;

		public bool isOnPath;

		/// <summary>
		/// A squared distance, like the sentinel it starts from.
		/// </summary>
		public float distance;

		public Vector2 lastPointOnLine;

		/// <summary>
		/// Squared distance from the segment start to the projected point, divided by the squared
		/// segment length and clamped to 0..1; a point projecting halfway along gives 0.25, not
		/// 0.5.
		/// </summary>
		public float lastPointOnLineNormalizedDistance;

		public PathPoint pathPointA;

		public int pathPointAIndex;

		public PathPoint pathPointB;

		public int pathPointBIndex;

		/// <summary>
		/// Sign of SideOf(pointOnLine, point), with both taken as vectors from the world origin.
		/// </summary>
		public bool pointIsOnRight;

		public bool pointIsOnPointA;

		public bool pointIsOnPointB;
	}

	/// <summary>
	/// A cave as a circle on the ground plane. Center3D.x and Center3D.z give its centre, and
	/// Radius its size. CalculateWilderness stores terrain height plus BaseHeight in Center3D.y.
	/// CalculateCurrentCaveList and OnDebug turn the circle into the square that encloses it.
	/// </summary>
	public struct CaveBounds
	{
		public Vector3 Center3D;

		public float Radius;

		public Vector2 Center2D => new Vector2(Center3D.x, Center3D.z);

		public float RadiusSquare => Radius * Radius;

		public CaveBounds(Vector3 position, float radius)
		{
			Center3D = new Vector3(position.x, position.y, position.z);
			Radius = radius;
		}
	}

	/// <summary>
	/// A rectangle of ground on the XZ plane, reserved for a prefab. Because a Lot is a class, the
	/// entry in m_lAllLots and the one in currentLots are the same object, so a change made through
	/// either list shows in both.
	/// </summary>
	public class Lot
	{
		public bool Owned;

		public Vector2 MinCorner;

		public Vector2 MaxCorner;

		public int RoadDirection;

		public PathAbstract Driveway;

		/// <summary>
		/// Ground rectangle in world X and Z. Wilderness lots put the candidate point at its min
		/// corner and take width and depth from the prefab size.
		/// </summary>
		public Rect Area;

		/// <summary>
		/// For wilderness lots, the terrain height at the prefab's centre plus BaseHeight,
		/// truncated to a whole number.
		/// </summary>
		public float Height;

		public string PrefabName;

		public Prefab Prefab;

		public Vector3i PrefabSpawnPos;

		public Vector3i Center;

		public LotType Type;

		public bool FlattenGround;

		public TownshipType Township;

		/// <summary>
		/// Half the length of Area's diagonal; a 30 by 40 lot holds 25. GetDistanceFromLot sets it
		/// when it is zero and compares it directly with a squared distance.
		/// </summary>
		public float HalfSqDist;
	}

	public struct CaveCutoutInfo
	{
		public CaveAbstract cave;

		public int SegmentIndex;
	}

	public struct RiverCutoutInfo
	{
		public RiverBase river;

		public int SegmentIndex;
	}

	/// <summary>
	/// Integer cell coordinates in the biome grid; the per-cell seed comes from their string form.
	/// </summary>
	public Vector2i GridPos;

	/// <summary>
	/// Center.Point is this cell's Voronoi site in grid units. CalculateEdges matches edge sites
	/// against it by exact equality.
	/// </summary>
	public BiomeCenter Center;

	/// <summary>
	/// Diagram built by GenerateVoronoiGraph; GetClosestEdge and IsPointInPoly read it.
	/// </summary>
	public VoronoiGraph LocalGraph;

	/// <summary>
	/// Center.Point scaled by the ruleset's CellSize into world units.
	/// </summary>
	public Vector2 CenterInWorld;

	/// <summary>
	/// Starts at zero, so after the constructor it equals the stable hash of GridPos's string. The
	/// GetUnique and GetRandom helpers add to it.
	/// </summary>
	private int seed;

	private byte m_iState;

	/// <summary>
	/// Every path in the cell: hub roads, then highways, then wilderness foot paths, in the order
	/// GenerateDetails adds them. GetPathInfoFromPoint scans this list from the end, so its order
	/// matters.
	/// </summary>
	public List<PathAbstract> Paths;

	/// <summary>
	/// Every cave of the cell, filled by CalculateWilderness.
	/// </summary>
	private List<CaveBounds> m_lAllCaves;

	/// <summary>
	/// Every lot of the cell: the hub generator's lots first, then wilderness lots.
	/// </summary>
	private List<Lot> m_lAllLots;

	/// <summary>
	/// Subsets for the chunk last passed to CalculateChunkDetails; each is cleared and refilled on
	/// every call.
	/// </summary>
	public List<CaveBounds> currentCaves;

	private List<PathAbstract> currentPaths;

	private List<Lot> currentLots;

	/// <summary>
	/// Sides of this cell's polygon, chained by CalculateEdges so that each side's PointB is the
	/// next side's PointA.
	/// </summary>
	private List<Edge> PreliminaryEdges;

	/// <summary>
	/// Offsets of the 3 by 3 block of cells centred on this one, this cell included.
	/// </summary>
	private List<Vector2> neighborOffsets;

	/// <summary>
	/// Distinct road crossing points on long sides, longest side first.
	/// </summary>
	private List<Vector2i> ExitPoints;

	/// <summary>
	/// Maps each exit point to the side it lies on, for use by GetHighwayConnectionPoint.
	/// </summary>
	private Dictionary<Vector2i, Edge> RoadEdgeMidPointsDic;

	/// <summary>
	/// Seeded with seed and handed to the hub generator, so the generator draws from a sequence
	/// fixed by GridPos.
	/// </summary>
	private System.Random HubRandom;

	public HGAbstract HubGenerator;

	public Ruleset Ruleset;

	public CellRule CellRule;

	public HubRule HubRule;

	public WildernessRule WildernessRule;

	/// <summary>
	/// Shuffled candidate points for wilderness lots and caves. Each placed lot or cave removes its
	/// point, so no two share one.
	/// </summary>
	private List<Vector2> MayNotBeOnPathPoints;

	/// <summary>
	/// Side output of the lot queries: each query resets it to a fresh empty Lot and then sets it
	/// to the lot it found.
	/// </summary>
	public Lot LastLot;

	/// <summary>
	/// The lists are created before any early return, so a cell whose ruleset or cell rule is
	/// missing still has empty, non-null collections.
	/// </summary>
	public HubCell(Vector2i _gridPos)
	{
		Paths = new List<PathAbstract>();
		m_lAllCaves = new List<CaveBounds>();
		m_lAllLots = new List<Lot>();
		RoadEdgeMidPointsDic = new Dictionary<Vector2i, Edge>();
		currentLots = new List<Lot>();
		currentPaths = new List<PathAbstract>();
		currentCaves = new List<CaveBounds>();
		GridPos = _gridPos;
		Center = default(BiomeCenter);
		Center.Point = RandomWorldGenerator.Instance.GetBiomeOffset(GridPos);
		// Hashing the coordinate string gives a seed that depends only on the grid position.
		seed += Utils.GetStableHashCode(new Vector2(GridPos.x, GridPos.y).ToString());
		HubRandom = new System.Random(seed);
		Ruleset ruleset = RWGRules.Instance.CurrentRuleset;
		if (ruleset == null)
		{
			Log.Out("Ruleset is null! Skipping cell generation");
			// Without a ruleset the world scale falls back to 1200 units per grid step, and no
			// rules are picked.
			CenterInWorld = Center.Point * 1200f;
			return;
		}
		CenterInWorld = Center.Point * ruleset.CellSize;
		CellRule = ruleset.GetRandomCellRule(GridPos);
		if (CellRule == null)
		{
			Log.Out("Cell Rule is null! Skipping hub generation");
			return;
		}
		// Both picks take CenterInWorld, which is why it is computed above. A null HubRule only
		// logs; GenerateDetails then skips the hub and the highways.
		WildernessRule = CellRule.GetRandomWildernessRule(CenterInWorld);
		HubRule = CellRule.GetRandomHubRule(CenterInWorld);
		if (HubRule == null)
		{
			Log.Out("Hub Rule is null!");
		}
	}

	/// <summary>
	/// Collects 25 sites from the 5 by 5 block of grid positions around this cell and builds their
	/// Voronoi diagram with Fortune's algorithm. The outer ring surrounds the inner sites, so the
	/// sides of this cell's polygon come out as finite edges. CalculateEdges keeps just those
	/// sides, and CalculateExitPoints picks exits from them, so the two calls must stay in this
	/// order.
	/// </summary>
	public void GenerateVoronoiGraph(int seed)
	{
		neighborOffsets = new List<Vector2>();
		List<Vector> sites = new List<Vector>();
		for (int i = GridPos.y - 2; i <= GridPos.y + 2; i++)
		{
			for (int j = GridPos.x - 2; j <= GridPos.x + 2; j++)
			{
				Vector2 offset = RandomWorldGenerator.Instance.GetBiomeOffset(new Vector2(j, i));
				// True for the inner 3 by 3 block, whose nine offsets are kept for the neighbour
				// queries.
				if (j >= GridPos.x - 1 && j <= GridPos.x + 1 && i >= GridPos.y - 1 && i <= GridPos.y + 1)
				{
					neighborOffsets.Add(offset);
				}
				sites.Add(new Vector(offset));
			}
		}
		CalculateEdges(Fortune.ComputeVoronoiGraph(sites));
		CalculateExitPoints();
	}

	/// <summary>
	/// Runs after GenerateVoronoiGraph, since it reads ExitPoints and, through the candidate-point
	/// step, PreliminaryEdges.
	/// </summary>
	public void GenerateDetails()
	{
		BiomeGeneratorFromBiomeCellData biomeProvider = RandomWorldGenerator.Instance.biomeProvider;
		// A cell centre with negative terrain height, or one at or beyond MaxGenDistSqr from the
		// origin, gets no hub.
		if (biomeProvider.GetFullHeightAt(CenterInWorld.x, CenterInWorld.y) < 0f)
		{
			HubRule = null;
		}
		// Coordinates are truncated before squaring. A centre at (1500.7, 1500.2) gives 1500² +
		// 1500² = 4,500,000, which is at or past a limit of 4,000,000 and so drops the hub. A
		// limit of zero or less turns the check off.
		int originDistSqr = (int)CenterInWorld.x * (int)CenterInWorld.x + (int)CenterInWorld.y * (int)CenterInWorld.y;
		if (RWGRules.Instance.CurrentRuleset.MaxGenDistSqr > 0 && originDistSqr >= RWGRules.Instance.CurrentRuleset.MaxGenDistSqr)
		{
			HubRule = null;
		}
		if (HubRule != null)
		{
			// The hub is placed at the mean of the exit points; exits at (0,0), (100,0) and
			// (50,90) give (50,30). With no exits it sits at CenterInWorld.
			Vector2 center = Vector2.zero;
			int exitCount = 0;
			for (int i = 0; i < ExitPoints.Count; i++)
			{
				Vector2i exit = ExitPoints[i];
				Vector2 exitPoint = new Vector2(exit.x, ExitPoints[i].y);
				center += exitPoint;
				exitCount++;
			}
			if (exitCount > 0)
			{
				center /= (float)exitCount;
			}
			else
			{
				center = CenterInWorld;
			}
			// A named hub layout takes precedence over HubType. For default_hub without a layout
			// no generator is made and HubGenerator stays null. Highways then join existing paths,
			// or the cell centre, instead of hub exits.
			if (HubRule.HasHubLayout)
			{
				HubLayout hubLayout = RWGRules.Instance.HubLayouts[HubRule.HubLayoutName];
				// Each branch calls Init before reading the generator's paths and lots.
				HubGenerator = new HGHubLayout(this, center, seed, HubRandom, hubLayout.TownshipType, hubLayout);
				HubGenerator.Init();
				Paths.AddRange(HubGenerator.GetPaths());
				m_lAllLots.AddRange(HubGenerator.GetLots());
			}
			else if (HubRule.HubType.Equals(BiomeCellType.city))
			{
				HubGenerator = new HGCity(this, center, seed, HubRandom);
				HubGenerator.Init();
				Paths.AddRange(HubGenerator.GetPaths());
				m_lAllLots.AddRange(HubGenerator.GetLots());
			}
			else if (HubRule.HubType.Equals(BiomeCellType.rural))
			{
				HubGenerator = new HGRural(this, center, seed, HubRandom);
				HubGenerator.Init();
				Paths.AddRange(HubGenerator.GetPaths());
				m_lAllLots.AddRange(HubGenerator.GetLots());
			}
			else if (HubRule.HubType.Equals(BiomeCellType.town))
			{
				HubGenerator = new HGTown(this, center, seed, HubRandom);
				HubGenerator.Init();
				Paths.AddRange(HubGenerator.GetPaths());
				m_lAllLots.AddRange(HubGenerator.GetLots());
			}
			// Highways are set up after the hub so that their junction search can find hub roads
			// in Paths.
			SetupHighwayPaths(HubRule.PathRadius * 2, HubRule.PathMaterial);
		}
		// Candidate points are computed after the hub so they can avoid its bounding box. Lots
		// then take points before caves, and each step removes the points it uses.
		CalculateMayNotBePointsOnPath();
		CalculateWildernessSpawnPoints();
		CalculateWilderness();
	}

	/// <summary>
	/// Places caves on the shuffled candidate points. The count is drawn once from the CavesMinMax
	/// range and capped by the number of points. A point is taken only when it is over 96 units
	/// (9216 squared) from the nearest path, and from the nearest current lot centre when path data
	/// exists. It is also taken only when currentCaves, the list for the last chunk, is empty.
	/// </summary>
	private void CalculateWilderness()
	{
		if (CellRule == null)
		{
			return;
		}
		// A zero range means the rule asks for no caves.
		if (CellRule.CavesMinMax == Vector2.zero)
		{
			return;
		}
		// Sorting the two ends lets a range given high to low still work.
		int min = (int)Mathf.Min(CellRule.CavesMinMax.x, CellRule.CavesMinMax.y);
		int max = (int)Mathf.Max(CellRule.CavesMinMax.x, CellRule.CavesMinMax.y);
		// A copy to walk: the points taken are removed from the cell's list as it goes.
		List<Vector2> mayNotBeOnPathPoints = new List<Vector2>(GetMayNotBeOnPathPoints());
		// Random.Next excludes its upper bound, so a range of 2 to 5 yields 2, 3 or 4, and equal
		// ends yield that value.
		int cavesLeft = Mathf.Clamp(GetUniqueIntInRange(min, max), 0, mayNotBeOnPathPoints.Count);
		for (int i = 0; i < mayNotBeOnPathPoints.Count; i++)
		{
			if (cavesLeft == 0)
			{
				break;
			}
			Vector2 point = mayNotBeOnPathPoints[i];
			bool isOnLot = false;
			bool isOnPrefab = false;
			PathInfo pathInfoFromPoint = GetPathInfoFromPoint(point, true);
			float distanceFromLot = GetDistanceFromLot(point, out isOnLot, out isOnPrefab, false);
			// GetCavesTopDown returns currentCaves whatever the point, so this is true whenever
			// the last chunk had any cave.
			bool inCave = GetCavesTopDown(point, _detailedLookup: false).Count > 0;
			int clearanceSqr = 9216;
			if (!inCave)
			{
				// Both distances are squared. With no path data at all, the lot distance is not
				// checked.
				if (!pathInfoFromPoint.HasData || (pathInfoFromPoint.HasData && pathInfoFromPoint.distance > (float)clearanceSqr && distanceFromLot > (float)clearanceSqr))
				{
					// Removing from the cell's list, not from the copy being walked, keeps the
					// loop index valid.
					MayNotBeOnPathPoints.Remove(mayNotBeOnPathPoints[i]);
					float height = RandomWorldGenerator.Instance.biomeProvider.GetFullHeightAt(point.x, point.y) + TerrainFromBiomeCellData.BaseHeight;
					// The index i changes the seed, so caves differ in size; the radius runs from
					// 32 to 63, since 64 is excluded.
					m_lAllCaves.Add(new CaveBounds(new Vector3(point.x, height, point.y), GetRandomInt(32, 64, i)));
					cavesLeft--;
				}
			}
		}
	}

	/// <summary>
	/// Lays a 64-unit interbiome highway across the exit side at an exit point. It runs along the
	/// line from the neighbour's site to this cell's site. The method returns the end on this
	/// cell's side, with that end's path height. The dictionary lookup throws if position is not an
	/// exit point. Example: exit (1000,500), this site (1100,500) and neighbour site (900,500) give
	/// direction (1,0), start (968,500) and end (1032,500). Equal y with the larger x at the end
	/// triggers the swap, so (1032,500) becomes Points[0] and its height is returned.
	/// </summary>
	private Vector3 GetHighwayConnectionPoint(Vector2i position, BlockValue _blockValue, int Height)
	{
		float halfLength = 32f;
		Edge edge = RoadEdgeMidPointsDic[position];
		Vector2 normalized = (new Vector2(edge.LeftPoint.x, edge.LeftPoint.y) - new Vector2(edge.RightPoint.x, edge.RightPoint.y)).normalized;
		Vector2 start = ToVector2(position) - normalized * halfLength;
		Vector2 end = ToVector2(position) + normalized * halfLength;
		Vector2 result = end;
		bool swapped = false;
		// Start becomes the end with the larger y, or the larger x on a tie, so the same two
		// endpoints come out in the same order whichever way the direction vector points.
		if (start.y < end.y || (start.y == end.y && end.x > start.x))
		{
			Vector2 swap = start;
			start = end;
			end = swap;
			swapped = true;
		}
		PathAbstract pathHighway = new PathInterbiomeHighway(start, end, this);
		Paths.Add(pathHighway);
		// result holds the pre-swap end, which is Points[0] after a swap and the last point
		// otherwise.
		Vector3 result2 = new Vector3(result.x, swapped ? pathHighway.Points[0].Height : pathHighway.Points[pathHighway.Points.Count - 1].Height, result.y);
		return result2;
	}

	/// <summary>
	/// For each exit point, adds a PathHighway running inward from the exit. An exit on negative
	/// terrain, or one beyond MaxGenDistSqr, is skipped. The junction is the nearest point of any
	/// path that is not a PathInterbiomeHighway, found afresh for each exit. The control point sits
	/// 128 units to the right of that path point's Normal.
	/// </summary>
	private void SetupHighwayPaths(int _radius, BlockValue _blockValue)
	{
		for (int i = 0; i < ExitPoints.Count; i++)
		{
			Vector2 exitPoint = new Vector2(ExitPoints[i].x, ExitPoints[i].y);
			Vector2 junctionControl = CenterInWorld;
			BiomeGeneratorFromBiomeCellData biomeProvider = RandomWorldGenerator.Instance.biomeProvider;
			if (biomeProvider.GetFullHeightAt(exitPoint.x, exitPoint.y) < 0f)
			{
				continue;
			}
			int originDistSqr = (int)exitPoint.x * (int)exitPoint.x + (int)exitPoint.y * (int)exitPoint.y;
			if (RWGRules.Instance.CurrentRuleset.MaxGenDistSqr > 0 && originDistSqr >= RWGRules.Instance.CurrentRuleset.MaxGenDistSqr)
			{
				continue;
			}
			originDistSqr = (int)CenterInWorld.x * (int)CenterInWorld.x + (int)CenterInWorld.y * (int)CenterInWorld.y;
			if (RWGRules.Instance.CurrentRuleset.MaxGenDistSqr > 0 && originDistSqr >= RWGRules.Instance.CurrentRuleset.MaxGenDistSqr)
			{
				continue;
			}
			// Without hub exits, the highway runs to the nearest path point within 10,000 units
			// (100,000,000 squared). With no such point it ends at CenterInWorld, with junction
			// height -100 and CenterInWorld as the control point.
			if (HubGenerator == null || HubGenerator.GetHubExitPoints().Count == 0)
			{
				Vector2 pathJunction = CenterInWorld;
				int closestPathDistSqr = 100000000;
				float pathJunctionHeight = -100f;
				if (Paths.Count > 0)
				{
					for (int j = 0; j < Paths.Count; j++)
					{
						if (Paths[j] is PathInterbiomeHighway)
						{
							continue;
						}
						for (int k = 0; k < Paths[j].Points.Count; k++)
						{
							// Squared distances are truncated to int before they are compared.
							int distSqr = (int)DistanceSqr(exitPoint, Paths[j].Points[k].Point);
							if (distSqr < closestPathDistSqr)
							{
								pathJunction = Paths[j].Points[k].Point;
								junctionControl = pathJunction + RandomWorldGenerator.XUtils.GetLineNormalRight(Paths[j].Points[k].Normal) * 128f;
								pathJunctionHeight = Paths[j].Points[k].Height;
								closestPathDistSqr = distSqr;
							}
						}
					}
				}
				Paths.Add(new PathHighway(exitPoint, pathJunction, this, -100f, pathJunctionHeight, exitPoint, junctionControl));
				continue;
			}
			// With hub exits, the exit nearest by squared ground distance is the default junction,
			// and its y gives the height. A path point within 1000 units (1,000,000 squared) still
			// replaces it.
			List<Vector3> hubExits = Enumerable.OrderBy(HubGenerator.GetHubExitPoints(), (Vector3 c) => DistanceSqr(exitPoint, new Vector2(c.x, c.z))).ToList();
			float junctionHeight = hubExits[0].y;
			Vector2 junction = new Vector2(hubExits[0].x, hubExits[0].z);
			// Control point 128 units to the right of the line from the hub exit to the cell exit,
			// as XUtils.GetLineNormalRight gives that direction.
			junctionControl = junction + RandomWorldGenerator.XUtils.GetLineNormalRight(hubExits[0], exitPoint) * 128f;
			int closestDistSqr = 1000000;
			for (int l = 0; l < Paths.Count; l++)
			{
				if (Paths[l] is PathInterbiomeHighway)
				{
					continue;
				}
				for (int m = 0; m < Paths[l].Points.Count; m++)
				{
					int distSqr = (int)DistanceSqr(exitPoint, Paths[l].Points[m].Point);
					if (distSqr < closestDistSqr)
					{
						junction = Paths[l].Points[m].Point;
						junctionControl = junction + RandomWorldGenerator.XUtils.GetLineNormalRight(Paths[l].Points[m].Normal) * 128f;
						junctionHeight = Paths[l].Points[m].Height;
						closestDistSqr = distSqr;
					}
				}
			}
			Paths.Add(new PathHighway(exitPoint, junction, this, -100f, junctionHeight, exitPoint, junctionControl));
		}
	}

	private void CalculateNewWildernessSpawnPoints()
	{
	}

	/// <summary>
	/// Places wilderness prefab lots on the shuffled candidate points. A count is drawn from
	/// SpawnMinMax and capped by the number of points. Each point gets a prefab chosen for the
	/// biome there. The lot is kept only if its centre is on non-negative terrain, its corners are
	/// within 5 units of the centre's height, and it is clear of the nearest path and the nearest
	/// lot centre. Each kept lot gets a foot path to the nearest path and takes its point off the
	/// cell's list.
	/// </summary>
	private void CalculateWildernessSpawnPoints()
	{
		if (WildernessRule == null)
		{
			return;
		}
		int min = (int)Mathf.Min(WildernessRule.SpawnMinMax.x, WildernessRule.SpawnMinMax.y);
		int max = (int)Mathf.Max(WildernessRule.SpawnMinMax.x, WildernessRule.SpawnMinMax.y);
		BiomeGeneratorFromBiomeCellData biomeProvider = RandomWorldGenerator.Instance.biomeProvider;
		// A copy to walk: the points taken are removed from the cell's list as it goes.
		List<Vector2> mayNotBeOnPathPoints = new List<Vector2>(GetMayNotBeOnPathPoints());
		// Same draw as for caves, so equal SpawnMinMax and CavesMinMax ranges give equal counts.
		int lotsLeft = Mathf.Clamp(GetUniqueIntInRange(min, max), 0, mayNotBeOnPathPoints.Count);
		PrefabSpawnRule randomPrefabSpawnRule = WildernessRule.GetRandomPrefabSpawnRule(CenterInWorld);
		if (randomPrefabSpawnRule == null)
		{
			return;
		}
		float height = 0f;
		for (int i = 0; i < mayNotBeOnPathPoints.Count; i++)
		{
			float biomeIntensity = 0f;
			string biomeName = RandomWorldGenerator.Instance.biomeProvider.GetBiomeAt((int)mayNotBeOnPathPoints[i].x, (int)mayNotBeOnPathPoints[i].y, out biomeIntensity).m_sBiomeName;
			// A null prefab skips the point before the count is checked, so points keep being
			// tried while no prefab matches.
			PrefabInfo randomPrefab = randomPrefabSpawnRule.GetRandomPrefab(mayNotBeOnPathPoints[i], TownshipType.Any, LotType.Any, biomeName, default(Vector2));
			if (randomPrefab == null)
			{
				continue;
			}
			string prefabName = randomPrefab.Name;
			if (lotsLeft == 0)
			{
				break;
			}
			Lot lot = new Lot();
			Vector2 point = mayNotBeOnPathPoints[i];
			Prefab prefab = RWGRules.Instance.AllPrefabs[prefabName];
			// Height is sampled at the prefab's centre, the point being the lot's min corner;
			// integer halving means a width of 31 adds 15.
			height = biomeProvider.GetFullHeightAt(point.x + (float)(prefab.size.x / 2), point.y + (float)(prefab.size.z / 2));
			lot.Height = (int)(height + TerrainFromBiomeCellData.BaseHeight);
			if (height < 0f)
			{
				continue;
			}
			lot.Township = TownshipType.Wilderness;
			// Enum.Parse throws when prefabType is not the name of a LotType.
			lot.Type = (LotType)Enum.Parse(typeof(LotType), prefab.prefabType);
			lot.Area = new Rect(point.x, point.y, prefab.size.x, prefab.size.z);
			lot.MinCorner = lot.Area.min;
			lot.MaxCorner = lot.Area.max;
			lot.PrefabName = prefabName;
			lot.FlattenGround = true;
			lot.HalfSqDist = Vector2.Distance(lot.Area.min, lot.Area.max) * 0.5f;
			float fullHeightAt = biomeProvider.GetFullHeightAt(lot.Area.min.x, lot.Area.min.y);
			float fullHeightAt2 = biomeProvider.GetFullHeightAt(lot.Area.max.x, lot.Area.min.y);
			float fullHeightAt3 = biomeProvider.GetFullHeightAt(lot.Area.min.x, lot.Area.max.y);
			float fullHeightAt4 = biomeProvider.GetFullHeightAt(lot.Area.max.x, lot.Area.max.y);
			// A corner more than 5 units above or below the centre's height rejects the spot.
			if (Mathf.Abs(fullHeightAt - height) > 5f || Mathf.Abs(fullHeightAt2 - height) > 5f || Mathf.Abs(fullHeightAt3 - height) > 5f || Mathf.Abs(fullHeightAt4 - height) > 5f)
			{
				continue;
			}
			bool isOnLot = false;
			bool isOnPrefab = false;
			// All paths and all lots are searched, since the current lists hold only the last
			// chunk's items.
			PathInfo pathInfoFromPoint = GetPathInfoFromPoint(lot.Area.center, true);
			float distanceFromLot = GetDistanceFromLot(lot.Area.center, out isOnLot, out isOnPrefab, true);
			// Clearance is (diagonal + 64) squared. A 30 by 40 prefab has a diagonal of 50, so the
			// nearest path and the nearest lot centre must be over 114 units away (12,996
			// squared).
			int clearanceSqr = (int)((lot.HalfSqDist * 2f + 64f) * (lot.HalfSqDist * 2f + 64f));
			if ((pathInfoFromPoint.HasData && pathInfoFromPoint.distance > (float)clearanceSqr) || !pathInfoFromPoint.HasData)
			{
				if (distanceFromLot > (float)clearanceSqr)
				{
					m_lAllLots.Add(lot);
					// The foot path joins Paths at once, so later lots also measure their
					// clearance against it.
					CalculatePointToMidLotPath(pathInfoFromPoint, lot);
					MayNotBeOnPathPoints.Remove(mayNotBeOnPathPoints[i]);
					lotsLeft--;
				}
			}
		}
		randomPrefabSpawnRule.ResetPrefabCounters();
	}

	/// <summary>
	/// Links a lot to the nearest path. It scans every point of Paths for the one nearest the lot's
	/// centre within 1000 units (1,000,000 squared). It then moves to whichever side of the path,
	/// at that point's radius, is nearer, and starts the foot path 10 units beyond the lot corner
	/// nearest that spot. With no point in range, or a path of zero radius, no foot path is made.
	/// </summary>
	private void CalculatePointToMidLotPath(PathInfo _pi, Lot _lot)
	{
		// Starting values taken from _pi; the scan below replaces them whenever a point lies in
		// range.
		Vector2 target = _pi.pathPointA.Point;
		Vector2 normal = _pi.pathPointA.Normal;
		float pathRadius = 0f;
		int closestDistSqr = 1000000;
		float height = 0f;
		for (int i = 0; i < Paths.Count; i++)
		{
			for (int j = 0; j < Paths[i].Points.Count; j++)
			{
				int distSqr = (int)DistanceSqr(_lot.Area.center, Paths[i].Points[j].Point);
				if (distSqr < closestDistSqr)
				{
					height = Paths[i].Points[j].Height;
					target = Paths[i].Points[j].Point;
					normal = Paths[i].Points[j].Normal;
					pathRadius = Paths[i].Radius;
					closestDistSqr = distSqr;
				}
			}
		}
		if (pathRadius == 0f)
		{
			return;
		}
		Vector2 rightSide = target + RandomWorldGenerator.XUtils.GetLineNormalRight(normal) * pathRadius;
		Vector2 leftSide = target + RandomWorldGenerator.XUtils.GetLineNormalLeft(normal) * pathRadius;
		int rightDistSqr = (int)DistanceSqr(_lot.Area.center, rightSide);
		int leftDistSqr = (int)DistanceSqr(_lot.Area.center, leftSide);
		// Picks the side nearer the lot centre, so the foot path ends at the path's edge.
		target = ((rightDistSqr < leftDistSqr) ? rightSide : leftSide);
		Vector2 bottomLeft = new Vector2(_lot.Area.xMin, _lot.Area.yMin);
		Vector2 topLeft = new Vector2(_lot.Area.xMin, _lot.Area.yMax);
		Vector2 bottomRight = new Vector2(_lot.Area.xMax, _lot.Area.yMin);
		Vector2 topRight = new Vector2(_lot.Area.xMax, _lot.Area.yMax);
		int bottomLeftDistSqr = (int)DistanceSqr(bottomLeft, target);
		int topLeftDistSqr = (int)DistanceSqr(topLeft, target);
		int bottomRightDistSqr = (int)DistanceSqr(bottomRight, target);
		int topRightDistSqr = (int)DistanceSqr(topRight, target);
		// Corner choice, worked through: for a lot spanning 0..20 on both axes and a target of
		// (50,-10), the squared distances are 2,600 to (0,0), 3,400 to (0,20), 1,000 to (20,0) and
		// 1,800 to (20,20). So bottomRight wins, and start becomes about (27.07,-7.07), 10 units
		// out along the line from the centre (10,10). If no corner is strictly nearest, start
		// stays at the centre.
		Vector2 start = _lot.Area.center;
		if (bottomLeftDistSqr < topLeftDistSqr && bottomLeftDistSqr < bottomRightDistSqr && bottomLeftDistSqr < topRightDistSqr)
		{
			Vector2 outward = bottomLeft - start;
			outward.Normalize();
			start = bottomLeft + outward * 10f;
		}
		else if (topLeftDistSqr < bottomLeftDistSqr && topLeftDistSqr < bottomRightDistSqr && topLeftDistSqr < topRightDistSqr)
		{
			Vector2 outward = topLeft - start;
			outward.Normalize();
			start = topLeft + outward * 10f;
		}
		else if (bottomRightDistSqr < bottomLeftDistSqr && bottomRightDistSqr < topLeftDistSqr && bottomRightDistSqr < topRightDistSqr)
		{
			Vector2 outward = bottomRight - start;
			outward.Normalize();
			start = bottomRight + outward * 10f;
		}
		else if (topRightDistSqr < bottomLeftDistSqr && topRightDistSqr < topLeftDistSqr && topRightDistSqr < bottomRightDistSqr)
		{
			Vector2 outward = topRight - start;
			outward.Normalize();
			start = topRight + outward * 10f;
		}
		// Heights are given without BaseHeight: the lot's stored height minus it, and the path
		// point's height.
		PathFoot path = new PathFoot(start, target, this, WildernessRule.PathMaterial, WildernessRule.PathRadius, _lot.Height - TerrainFromBiomeCellData.BaseHeight, height);
		Paths.Add(path);
	}

	/// <summary>
	/// Keeps the finite Voronoi edges that have this cell's site on either side. It scales them to
	/// world units, truncates them to integers, and then chains them by shared vertices. The site
	/// test is exact float equality with Center.Point.
	/// </summary>
	private void CalculateEdges(VoronoiGraph graph)
	{
		PreliminaryEdges = new List<Edge>();
		BenTools.Mathematics.VoronoiEdge[] edges = Enumerable.ToArray(graph.Edges);
		LocalGraph = graph;
		for (int i = 0; i < edges.Length; i++)
		{
			if (edges[i].IsInfinite || edges[i].IsPartlyInfinite)
			{
				continue;
			}
			Vector2 leftSite = edges[i].LeftData.ToVector2();
			if (!leftSite.Equals(Center.Point))
			{
				Vector2 rightSite = edges[i].RightData.ToVector2();
				if (!rightSite.Equals(Center.Point))
				{
					continue;
				}
			}
			Edge item = default(Edge);
			Vector2 leftWorld = edges[i].LeftData.ToVector2() * RWGRules.Instance.CurrentRuleset.CellSize;
			Vector2 rightWorld = edges[i].RightData.ToVector2() * RWGRules.Instance.CurrentRuleset.CellSize;
			Vector2i leftPoint = new Vector2i((int)leftWorld.x, (int)leftWorld.y);
			Vector2i rightPoint = new Vector2i((int)rightWorld.x, (int)rightWorld.y);
			// The swap leaves LeftPoint as this cell's site.
			if (edges[i].RightData.ToVector2().Equals(Center.Point))
			{
				Vector2i swap = leftPoint;
				leftPoint = rightPoint;
				rightPoint = swap;
			}
			Vector2 vertexAWorld = edges[i].VVertexA.ToVector2() * RWGRules.Instance.CurrentRuleset.CellSize;
			Vector2 vertexBWorld = edges[i].VVertexB.ToVector2() * RWGRules.Instance.CurrentRuleset.CellSize;
			Vector2i pointA = new Vector2i((int)vertexAWorld.x, (int)vertexAWorld.y);
			Vector2i pointB = new Vector2i((int)vertexBWorld.x, (int)vertexBWorld.y);
			item.LeftPoint = leftPoint;
			item.RightPoint = rightPoint;
			item.LRDistance = DistanceSqr(leftPoint, rightPoint);
			item.PointA = pointA;
			item.PointB = pointB;
			item.ABDistance = DistanceSqr(pointA, pointB);
			// MidPoint averages the two sites and the two vertices; vertices (0,0) and (100,0)
			// with sites (50,-40) and (50,40) give (50,0).
			item.MidPoint = ToVector2i((ToVector2(leftPoint) + ToVector2(rightPoint) + ToVector2(pointA) + ToVector2(pointB)) * 0.25f);
			// A MidPoint outside the side's span on an axis snaps the road point to a vertex.
			// Vertices (0,0) and (10,0) with sites (-100,-5) and (-100,5) give MidPoint (-47,0)
			// after truncation, which is left of both vertices, so RoadMidPoint is PointA. Inside
			// the span, as in the example above, MidPoint is kept.
			if ((item.MidPoint.x < item.PointA.x && item.MidPoint.x < item.PointB.x) || (item.MidPoint.y < item.PointA.y && item.MidPoint.y < item.PointB.y))
			{
				item.RoadMidPoint = item.PointA;
			}
			else if ((item.MidPoint.x > item.PointA.x && item.MidPoint.x > item.PointB.x) || (item.MidPoint.y > item.PointA.y && item.MidPoint.y > item.PointB.y))
			{
				item.RoadMidPoint = item.PointB;
			}
			else
			{
				item.RoadMidPoint = item.MidPoint;
			}
			PreliminaryEdges.Add(item);
		}
		if (PreliminaryEdges.Count < 1)
		{
			return;
		}
		// Chaining starts from the first edge. Each pass appends the first edge whose PointA meets
		// the chain's last PointB, or else one whose PointB meets it and whose PointA differs,
		// flipped. There are 2n+1 passes and the walk goes on after the ring closes, so edges can
		// appear more than once; a pass with no match adds nothing.
		List<Edge> orderedEdges = new List<Edge>();
		orderedEdges.Add(PreliminaryEdges[0]);
		for (int j = 0; j <= PreliminaryEdges.Count * 2; j++)
		{
			Edge edge = orderedEdges[orderedEdges.Count - 1];
			for (int k = 0; k < PreliminaryEdges.Count; k++)
			{
				if (PreliminaryEdges[k].PointA.x == edge.PointB.x && PreliminaryEdges[k].PointA.y == edge.PointB.y)
				{
					orderedEdges.Add(PreliminaryEdges[k]);
					break;
				}
				if (PreliminaryEdges[k].PointB == edge.PointB && PreliminaryEdges[k].PointA != edge.PointA)
				{
					Edge edge2 = PreliminaryEdges[k];
					Vector2i pointA = edge2.PointA;
					edge2.PointA = edge2.PointB;
					edge2.PointB = pointA;
					orderedEdges.Add(edge2);
					break;
				}
			}
		}
		PreliminaryEdges = orderedEdges;
	}

	public void DrawHandles()
	{
	}

	protected float DistanceSqr(Vector3 pointA, Vector3 pointB)
	{
		Vector3 delta = pointA - pointB;
		return delta.x * delta.x + delta.y * delta.y + delta.z * delta.z;
	}

	/// <summary>
	/// Draws the chosen layers with Debug.DrawLine, which shows lines in the Scene view for one
	/// frame. Polygon sides are drawn at height 0 and paths at their height plus BaseHeight, with
	/// foot paths in yellow. Lots are drawn at their height and candidate points as 10-unit squares
	/// at height 64. The hub box is drawn with and without the 128-unit margin, and each cave as
	/// its enclosing square at its stored height.
	/// </summary>
	public void OnDebug(bool _showEdges, bool _showPaths, bool _showLots, bool _showWildernessSpawnPoints, bool _showHubTrimBox, bool _showHubBounds, bool _showCaves)
	{
		if (PreliminaryEdges != null && _showEdges)
		{
			// Joins each side's PointA to the next side's PointA, so the chain from CalculateEdges
			// draws as the polygon outline.
			for (int i = 0; i < PreliminaryEdges.Count - 1; i++)
			{
				DrawLine(PreliminaryEdges[i].PointA, PreliminaryEdges[i + 1].PointA, Color.gray);
			}
		}
		if (Paths != null && _showPaths)
		{
			for (int j = 0; j < Paths.Count; j++)
			{
				PathAbstract pathAbstract = Paths[j];
				for (int k = 0; k < pathAbstract.Points.Count - 1; k++)
				{
					UnityEngine.Debug.DrawLine(new Vector3(pathAbstract.Points[k].Point.x, pathAbstract.Points[k].Height + TerrainFromBiomeCellData.BaseHeight, pathAbstract.Points[k].Point.y), new Vector3(pathAbstract.Points[k + 1].Point.x, pathAbstract.Points[k + 1].Height + TerrainFromBiomeCellData.BaseHeight, pathAbstract.Points[k + 1].Point.y), (!(pathAbstract is PathFoot)) ? Color.white : Color.yellow);
				}
			}
		}
		if (m_lAllLots != null && _showLots)
		{
			for (int l = 0; l < m_lAllLots.Count; l++)
			{
				Lot lot = m_lAllLots[l];
				Color color = Color.green;
				if (lot.PrefabName == string.Empty)
				{
					color = Color.red;
				}
				UnityEngine.Debug.DrawLine(new Vector3(lot.Area.xMin, lot.Height, lot.Area.yMax), new Vector3(lot.Area.xMax, lot.Height, lot.Area.yMax), color);
				UnityEngine.Debug.DrawLine(new Vector3(lot.Area.xMax, lot.Height, lot.Area.yMax), new Vector3(lot.Area.xMax, lot.Height, lot.Area.yMin), color);
				UnityEngine.Debug.DrawLine(new Vector3(lot.Area.xMax, lot.Height, lot.Area.yMin), new Vector3(lot.Area.xMin, lot.Height, lot.Area.yMin), color);
				UnityEngine.Debug.DrawLine(new Vector3(lot.Area.xMin, lot.Height, lot.Area.yMin), new Vector3(lot.Area.xMin, lot.Height, lot.Area.yMax), color);
			}
		}
		// MayNotBeOnPathPoints is created in GenerateDetails, so this layer needs that step to
		// have run.
		if (_showWildernessSpawnPoints)
		{
			for (int m = 0; m < MayNotBeOnPathPoints.Count; m++)
			{
				int minX = (int)MayNotBeOnPathPoints[m].x - 5;
				int minY = (int)MayNotBeOnPathPoints[m].y - 5;
				int maxX = (int)MayNotBeOnPathPoints[m].x + 5;
				int maxY = (int)MayNotBeOnPathPoints[m].y + 5;
				UnityEngine.Debug.DrawLine(new Vector3(minX, 64f, maxY), new Vector3(maxX, 64f, maxY), Color.gray);
				UnityEngine.Debug.DrawLine(new Vector3(maxX, 64f, maxY), new Vector3(maxX, 64f, minY), Color.gray);
				UnityEngine.Debug.DrawLine(new Vector3(maxX, 64f, minY), new Vector3(minX, 64f, minY), Color.gray);
				UnityEngine.Debug.DrawLine(new Vector3(minX, 64f, minY), new Vector3(minX, 64f, maxY), Color.gray);
			}
		}
		Rect rect = default(Rect);
		if (HubGenerator != null && _showHubTrimBox)
		{
			// The same 128-unit margin that CalculateMayNotBePointsOnPath keeps candidate points
			// out of.
			rect = Rect.MinMaxRect(HubGenerator.BoundingBox.xMin - 128f, HubGenerator.BoundingBox.yMin - 128f, HubGenerator.BoundingBox.xMax + 128f, HubGenerator.BoundingBox.yMax + 128f);
			UnityEngine.Debug.DrawLine(new Vector3(rect.xMin, 64f, rect.yMax), new Vector3(rect.xMax, 64f, rect.yMax), Color.blue);
			UnityEngine.Debug.DrawLine(new Vector3(rect.xMax, 64f, rect.yMax), new Vector3(rect.xMax, 64f, rect.yMin), Color.blue);
			UnityEngine.Debug.DrawLine(new Vector3(rect.xMax, 64f, rect.yMin), new Vector3(rect.xMin, 64f, rect.yMin), Color.blue);
			UnityEngine.Debug.DrawLine(new Vector3(rect.xMin, 64f, rect.yMin), new Vector3(rect.xMin, 64f, rect.yMax), Color.blue);
		}
		rect = default(Rect);
		if (HubGenerator != null && _showHubBounds)
		{
			rect = Rect.MinMaxRect(HubGenerator.BoundingBox.xMin, HubGenerator.BoundingBox.yMin, HubGenerator.BoundingBox.xMax, HubGenerator.BoundingBox.yMax);
			UnityEngine.Debug.DrawLine(new Vector3(rect.xMin, HubGenerator.Height, rect.yMax), new Vector3(rect.xMax, HubGenerator.Height, rect.yMax), Color.red);
			UnityEngine.Debug.DrawLine(new Vector3(rect.xMax, HubGenerator.Height, rect.yMax), new Vector3(rect.xMax, HubGenerator.Height, rect.yMin), Color.red);
			UnityEngine.Debug.DrawLine(new Vector3(rect.xMax, HubGenerator.Height, rect.yMin), new Vector3(rect.xMin, HubGenerator.Height, rect.yMin), Color.red);
			UnityEngine.Debug.DrawLine(new Vector3(rect.xMin, HubGenerator.Height, rect.yMin), new Vector3(rect.xMin, HubGenerator.Height, rect.yMax), Color.red);
		}
		if (m_lAllCaves != null && _showCaves)
		{
			for (int n = 0; n < m_lAllCaves.Count; n++)
			{
				CaveBounds caveBounds = m_lAllCaves[n];
				rect = new Rect(caveBounds.Center2D - new Vector2(m_lAllCaves[n].Radius, m_lAllCaves[n].Radius), new Vector2(m_lAllCaves[n].Radius * 2f, m_lAllCaves[n].Radius * 2f));
				UnityEngine.Debug.DrawLine(new Vector3(rect.xMin, m_lAllCaves[n].Center3D.y, rect.yMax), new Vector3(rect.xMax, m_lAllCaves[n].Center3D.y, rect.yMax), Color.black);
				UnityEngine.Debug.DrawLine(new Vector3(rect.xMax, m_lAllCaves[n].Center3D.y, rect.yMax), new Vector3(rect.xMax, m_lAllCaves[n].Center3D.y, rect.yMin), Color.black);
				UnityEngine.Debug.DrawLine(new Vector3(rect.xMax, m_lAllCaves[n].Center3D.y, rect.yMin), new Vector3(rect.xMin, m_lAllCaves[n].Center3D.y, rect.yMin), Color.black);
				UnityEngine.Debug.DrawLine(new Vector3(rect.xMin, m_lAllCaves[n].Center3D.y, rect.yMin), new Vector3(rect.xMin, m_lAllCaves[n].Center3D.y, rect.yMax), Color.black);
			}
		}
	}

	private void DrawLine(Vector2i from, Vector2i to, Color color)
	{
		UnityEngine.Debug.DrawLine(new Vector3(from.x, 0f, from.y), new Vector3(to.x, 0f, to.y), color);
	}

	/// <summary>
	/// Returns the live currentCaves list for the last chunk; neither argument changes the result.
	/// </summary>
	public List<CaveBounds> GetCavesTopDown(Vector2 _point, bool _detailedLookup = true)
	{
		return currentCaves;
	}

	/// <summary>
	/// Concatenates each given cave's decoration positions for the column (x, z); no cell state is
	/// read.
	/// </summary>
	public List<int> GetCaveDecoPositions(int x, int z, List<CaveAbstract> _caves)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < _caves.Count; i++)
		{
			list.AddRange(_caves[i].GetDecorationPositions(x, z));
		}
		return list;
	}

	private Vector2 ToVector2(Vector2i point)
	{
		return new Vector2(point.x, point.y);
	}

	private Vector2i ToVector2i(Vector2 point)
	{
		return new Vector2i((int)point.x, (int)point.y);
	}

	/// <summary>
	/// Exit points are the road points of sides that pass IsExitEdge, longest side first. Contains
	/// drops repeats, including sides listed twice by the chaining in CalculateEdges, and so keeps
	/// RoadEdgeMidPointsDic.Add from meeting a duplicate key.
	/// </summary>
	private void CalculateExitPoints()
	{
		ExitPoints = new List<Vector2i>();
		List<Edge> exitEdges = Enumerable.ToList(Enumerable.OrderByDescending(Enumerable.Where(PreliminaryEdges, IsExitEdge), GetABDistance));
		for (int i = 0; i < exitEdges.Count; i++)
		{
			if (ExitPoints.Contains(exitEdges[i].RoadMidPoint))
			{
				continue;
			}
			ExitPoints.Add(exitEdges[i].RoadMidPoint);
			RoadEdgeMidPointsDic.Add(exitEdges[i].RoadMidPoint, exitEdges[i]);
		}
	}

	/// <summary>
	/// True when any existing cell in the 3 by 3 block, this one included, has exit points.
	/// </summary>
	protected bool neighborsHaveExitPoints()
	{
		for (int i = 0; i < neighborOffsets.Count; i++)
		{
			if (RandomWorldGenerator.Instance.BiomeCellExists(neighborOffsets[i]))
			{
				HubCell biomeCellByCenterOffset = RandomWorldGenerator.Instance.GetBiomeCellByCenterOffset(neighborOffsets[i], true);
				if (biomeCellByCenterOffset.GetExitPoints().Count > 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Same walk as above, but looks for an exact road point among a neighbour's sides.
	/// </summary>
	protected bool neighborHasEdgeMidpoint(Vector2i point)
	{
		for (int i = 0; i < neighborOffsets.Count; i++)
		{
			if (RandomWorldGenerator.Instance.BiomeCellExists(neighborOffsets[i]))
			{
				HubCell biomeCellByCenterOffset = RandomWorldGenerator.Instance.GetBiomeCellByCenterOffset(neighborOffsets[i], true);
				if (biomeCellByCenterOffset.GetEdgeMidpoints().Contains(point))
				{
					return true;
				}
			}
		}
		return false;
	}

	protected bool neighborHasExitPoint(Vector2i point)
	{
		for (int i = 0; i < neighborOffsets.Count; i++)
		{
			if (RandomWorldGenerator.Instance.BiomeCellExists(neighborOffsets[i]))
			{
				HubCell biomeCellByCenterOffset = RandomWorldGenerator.Instance.GetBiomeCellByCenterOffset(neighborOffsets[i], true);
				if (biomeCellByCenterOffset.GetExitPoints().Contains(point))
				{
					return true;
				}
			}
		}
		return false;
	}

	public List<Vector2i> GetExitPoints()
	{
		return ExitPoints;
	}

	/// <summary>
	/// Lists the road point of each chained side in chain order, repeats included.
	/// </summary>
	public List<Vector2i> GetEdgeMidpoints()
	{
		List<Vector2i> list = new List<Vector2i>();
		for (int i = 0; i < PreliminaryEdges.Count; i++)
		{
			list.Add(PreliminaryEdges[i].RoadMidPoint);
		}
		return list;
	}

	/// <summary>
	/// Interleaves each side's start vertex with its road point: PointA, RoadMidPoint, the next
	/// PointA, and so on.
	/// </summary>
	public List<Vector2i> GetEdgeMidpointsAndCornerPoints()
	{
		List<Vector2i> list = new List<Vector2i>();
		for (int i = 0; i < PreliminaryEdges.Count; i++)
		{
			list.Add(PreliminaryEdges[i].PointA);
			list.Add(PreliminaryEdges[i].RoadMidPoint);
		}
		return list;
	}

	/// <summary>
	/// The live list for the last chunk, not every lot of the cell.
	/// </summary>
	public List<Lot> GetLots()
	{
		return currentLots;
	}

	/// <summary>
	/// Must run for a chunk before the lot, path and cave queries are asked about points in it,
	/// since those queries read the lists filled here.
	/// </summary>
	public void CalculateChunkDetails(Chunk _chunk)
	{
		CalculateCurrentLotList(_chunk);
		CalculateCurrentPathList(_chunk);
		CalculateCurrentCaveList(_chunk);
	}

	private void CalculateCurrentLotList(Chunk chunk)
	{
		currentLots.Clear();
		Vector3i worldPos = chunk.GetWorldPos();
		// The 16-unit chunk square widened by 80 on every side, 176 across, so lots reaching into
		// the chunk from nearby are included.
		Rect rect = new Rect(worldPos.x - 80, worldPos.z - 80, 176f, 176f);
		for (int i = 0; i < m_lAllLots.Count; i++)
		{
			if (m_lAllLots[i].Area.Overlaps(rect, allowInverse: true))
			{
				currentLots.Add(m_lAllLots[i]);
			}
			else if (rect.Overlaps(m_lAllLots[i].Area, allowInverse: true))
			{
				currentLots.Add(m_lAllLots[i]);
			}
		}
	}

	private void CalculateCurrentPathList(Chunk chunk)
	{
		currentPaths.Clear();
		Vector3i worldPos = chunk.GetWorldPos();
		// Just the 16 by 16 chunk; foot paths are added whatever their bounds.
		Rect rect = new Rect(worldPos.x, worldPos.z, 16f, 16f);
		for (int i = 0; i < Paths.Count; i++)
		{
			if (rect.Overlaps(Paths[i].BoundingBox, allowInverse: true))
			{
				currentPaths.Add(Paths[i]);
			}
			else if (Paths[i].BoundingBox.Overlaps(rect, allowInverse: true))
			{
				currentPaths.Add(Paths[i]);
			}
			else if (Paths[i] is PathFoot)
			{
				currentPaths.Add(Paths[i]);
			}
		}
	}

	private void CalculateCurrentCaveList(Chunk chunk)
	{
		currentCaves.Clear();
		Vector3i worldPos = chunk.GetWorldPos();
		Rect rect = new Rect(worldPos.x, worldPos.z, 16f, 16f);
		for (int i = 0; i < m_lAllCaves.Count; i++)
		{
			// The square enclosing the cave's circle. Overlap with the chunk square admits the
			// cave even where the circle itself misses the chunk's corner.
			Rect rect2 = new Rect(m_lAllCaves[i].Center2D - new Vector2(m_lAllCaves[i].Radius, m_lAllCaves[i].Radius), new Vector2(m_lAllCaves[i].Radius * 2f, m_lAllCaves[i].Radius * 2f));
			if (rect2.Overlaps(rect))
			{
				currentCaves.Add(m_lAllCaves[i]);
			}
		}
	}

	/// <summary>
	/// A value in [-1, 1), the same for the same seed.
	/// </summary>
	private float GetRandomSigned(int randomSeed)
	{
		return (float)(new System.Random(randomSeed).NextDouble() * 2.0) - 1f;
	}

	private List<Vector2> GetMayNotBeOnPathPoints()
	{
		return MayNotBeOnPathPoints;
	}

	/// <summary>
	/// Builds the shuffled candidate points. A grid with 50-unit spacing covers a square reaching
	/// CellSize on each side of the centre. Each node is shifted by less than 40 units on each
	/// axis, using seeds from CenterInWorld and the node coordinates. A node is kept only if it
	/// falls in this grid cell, has non-negative height, is within MaxGenDistSqr, lies outside the
	/// hub box grown by 128, is over 96 units from every side of the polygon, and is not on a
	/// current lot. With a CellSize of 1200 that is 48 by 48 nodes before filtering.
	/// </summary>
	private void CalculateMayNotBePointsOnPath()
	{
		MayNotBeOnPathPoints = new List<Vector2>();
		int spacing = 50;
		int minX = (int)(CenterInWorld.x - RWGRules.Instance.CurrentRuleset.CellSize);
		int minY = (int)(CenterInWorld.y - RWGRules.Instance.CurrentRuleset.CellSize);
		int maxX = (int)(CenterInWorld.x + RWGRules.Instance.CurrentRuleset.CellSize);
		int maxY = (int)(CenterInWorld.y + RWGRules.Instance.CurrentRuleset.CellSize);
		for (int i = minX; i < maxX; i += spacing)
		{
			for (int j = minY; j < maxY; j += spacing)
			{
				float jitterX = (float)new System.Random(Utils.GetStableHashCode((CenterInWorld * i * j).ToString())).NextDouble() * 0.8f * (float)spacing;
				float jitterY = (float)new System.Random(Utils.GetStableHashCode((CenterInWorld * i * j * 2.5f).ToString())).NextDouble() * 0.8f * (float)spacing;
				Vector2 candidate = new Vector2(i + jitterX, j + jitterY);
				if (RandomWorldGenerator.Instance.GetGridPosFromWorldPos(candidate) != GridPos)
				{
					continue;
				}
				BiomeGeneratorFromBiomeCellData biomeProvider = RandomWorldGenerator.Instance.biomeProvider;
				if (biomeProvider.GetFullHeightAt(candidate.x, candidate.y) < 0f)
				{
					continue;
				}
				int originDistSqr = (int)candidate.x * (int)candidate.x + (int)candidate.y * (int)candidate.y;
				if (RWGRules.Instance.CurrentRuleset.MaxGenDistSqr > 0 && originDistSqr >= RWGRules.Instance.CurrentRuleset.MaxGenDistSqr)
				{
					continue;
				}
				Rect rect = default(Rect);
				if (HubGenerator != null)
				{
					rect = Rect.MinMaxRect(HubGenerator.BoundingBox.xMin - 128f, HubGenerator.BoundingBox.yMin - 128f, HubGenerator.BoundingBox.xMax + 128f, HubGenerator.BoundingBox.yMax + 128f);
				}
				if (HubGenerator != null && rect.Contains(candidate))
				{
					continue;
				}
				if (GetDistanceFromClosestEdgeSqr(candidate) > 9216f)
				{
					Lot _lot = new Lot();
					if (IsPointOnLot(candidate, out _lot))
					{
						continue;
					}
					MayNotBeOnPathPoints.Add(candidate);
				}
			}
		}
		if (MayNotBeOnPathPoints.Count > 0)
		{
			// Lots and caves take points in this shuffled order, so which points they get follows
			// the seed.
			RandomWorldGenerator.XUtils.Shuffle(seed + Utils.GetStableHashCode(Center.Point.ToString()), ref MayNotBeOnPathPoints);
		}
	}

	/// <summary>
	/// Returns the squared distance from point to the nearest lot centre, or 100,000,000 when there
	/// are no lots. It searches currentLots, or every lot when allLots is set. isOnLot is set when
	/// the point is inside a lot's Area or its squared distance to a centre is at most HalfSqDist;
	/// isOnPrefab is set only when the point is inside Area. LastLot ends up as the last lot in
	/// list order that was nearest so far, near its centre or containing the point, which need not
	/// be the nearest lot.
	/// </summary>
	public float GetDistanceFromLot(Vector2 point, out bool isOnLot, out bool isOnPrefab, bool allLots = false)
	{
		LastLot = new Lot();
		isOnLot = false;
		isOnPrefab = false;
		float closestDistSqr = 100000000f;
		List<Lot> lots = currentLots;
		if (allLots)
		{
			lots = m_lAllLots;
		}
		for (int i = 0; i < lots.Count; i++)
		{
			float distSqr = DistanceSqr(point, lots[i].Area.center);
			Lot lot = lots[i];
			// Fills in HalfSqDist for lots that lack it; since Lot is a class, the store back
			// writes to the same object.
			if (lot.HalfSqDist == 0f)
			{
				lot.HalfSqDist = Vector2.Distance(lots[i].Area.min, lots[i].Area.max) * 0.5f;
				lots[i] = lot;
			}
			if (distSqr < closestDistSqr)
			{
				LastLot = lots[i];
				closestDistSqr = distSqr;
			}
			// HalfSqDist is a length compared with a squared distance here: for a 30 by 40 lot
			// (25), this holds within 5 units of the centre.
			if (distSqr <= lot.HalfSqDist)
			{
				LastLot = lots[i];
				isOnLot = true;
			}
			if (lot.Area.Contains(point))
			{
				isOnPrefab = true;
				LastLot = lots[i];
				isOnLot = true;
			}
		}
		return closestDistSqr;
	}

	/// <summary>
	/// Returns a non-air block value when point lies inside a current lot, with that lot placed in
	/// both lot and LastLot. Otherwise it returns Air, and both hold fresh empty lots.
	/// </summary>
	public BlockValue GetBlockValueOnLot(Vector2 point, out Lot lot)
	{
		lot = new Lot();
		LastLot = new Lot();
		for (int i = 0; i < currentLots.Count; i++)
		{
			if (currentLots[i].Area.Contains(point))
			{
				lot = currentLots[i];
				LastLot = lot;
				return new BlockValue(1u);
			}
		}
		return BlockValue.Air;
	}

	/// <summary>
	/// Same search, reporting a bool; the first containing lot in list order wins.
	/// </summary>
	public bool IsPointOnLot(Vector2 point, out Lot lot)
	{
		lot = new Lot();
		LastLot = new Lot();
		for (int i = 0; i < currentLots.Count; i++)
		{
			if (currentLots[i].Area.Contains(point))
			{
				lot = currentLots[i];
				LastLot = lot;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Squared distance from the point to the nearest side of the polygon, with each side clamped
	/// at its ends; sides shorter than 1 unit are skipped. The search starts from (2 × CellSize)²,
	/// which is 5,760,000 for a CellSize of 1200 and is what comes back when there are no sides.
	/// </summary>
	public float GetDistanceFromClosestEdgeSqr(Vector2 _point)
	{
		float closestDistSqr = RWGRules.Instance.CurrentRuleset.CellSize * 2;
		closestDistSqr *= closestDistSqr;
		for (int i = 0; i < PreliminaryEdges.Count; i++)
		{
			Vector2 pointA = ToVector2(PreliminaryEdges[i].PointA);
			Vector2 pointB = ToVector2(PreliminaryEdges[i].PointB);
			if (!(DistanceSqr(pointA, pointB) < 1f))
			{
				float distSqr = (float)DistanceToSegmentSqr(new double[2] { pointA.x, pointA.y }, new double[2] { pointB.x, pointB.y }, new double[2] { _point.x, _point.y }, true);
				if (distSqr < closestDistSqr)
				{
					closestDistSqr = distSqr;
				}
			}
		}
		return closestDistSqr;
	}

	public int GetSqrDistanceFromClosestEdge(Vector2 _point)
	{
		return GetSqrDistanceFromClosestEdge(new Vector2i((int)_point.x, (int)_point.y));
	}

	/// <summary>
	/// Integer variant: it starts from CellSize² and truncates the result. A side whose end
	/// vertices are identical has a squared length of 0 and is skipped.
	/// </summary>
	public int GetSqrDistanceFromClosestEdge(Vector2i _point)
	{
		float closestDistSqr = RWGRules.Instance.CurrentRuleset.CellSize * RWGRules.Instance.CurrentRuleset.CellSize;
		for (int i = 0; i < PreliminaryEdges.Count; i++)
		{
			Vector2i pointA = PreliminaryEdges[i].PointA;
			Vector2i pointB = PreliminaryEdges[i].PointB;
			if (!(DistanceSqr(pointA, pointB) < 1))
			{
				float distSqr = (float)DistanceToSegmentSqr(new double[2] { pointA.x, pointA.y }, new double[2] { pointB.x, pointB.y }, new double[2] { _point.x, _point.y }, true);
				if (distSqr < closestDistSqr)
				{
					closestDistSqr = distSqr;
				}
			}
		}
		return (int)closestDistSqr;
	}

	/// <summary>
	/// Asks each current path whose bounding box holds the point to adjust the ref values, stopping
	/// at the first path that reports trimming. Returns whether any path did.
	/// </summary>
	public bool AdjustPathTrimming(Vector2 point, ref float trimAmount, ref float terrainHeight, ref float heightAdditive, bool calculateTrimming)
	{
		bool trimmed = false;
		for (int i = 0; i < currentPaths.Count; i++)
		{
			if (currentPaths[i].IsInBoundingBox(point))
			{
				trimmed = currentPaths[i].CalculateTrimming(point, ref trimAmount, ref terrainHeight, ref heightAdditive, calculateTrimming);
				if (trimmed)
				{
					break;
				}
			}
		}
		return trimmed;
	}

	/// <summary>
	/// Finds the path segment nearest the point. It searches currentPaths, falling back to every
	/// path when that list is empty, or every path when allPaths is set. Paths are scanned from
	/// last to first and skipped unless their bounding box holds the point.
	/// </summary>
	public PathInfo GetPathInfoFromPoint(Vector2 point, bool allPaths = false)
	{
		PathInfo result = default(PathInfo);
		result.distance = 1E+06f;
		List<PathAbstract> searchPaths = new List<PathAbstract>();
		if (!allPaths)
		{
			searchPaths.AddRange(currentPaths);
			if (currentPaths.Count == 0)
			{
				searchPaths.AddRange(Paths);
			}
		}
		else
		{
			searchPaths.AddRange(Paths);
		}
		if (searchPaths == null || searchPaths.Count < 1)
		{
			return result;
		}
		for (int pathIndex = searchPaths.Count - 1; pathIndex >= 0; pathIndex--)
		{
			PathAbstract pathAbstract = searchPaths[pathIndex];
			if (!pathAbstract.IsInBoundingBox(point))
			{
				continue;
			}
			for (int i = 0; i < pathAbstract.Points.Count - 1; i++)
			{
				PathPoint pathPoint = pathAbstract.Points[i];
				if (i + 1 == pathAbstract.Points.Count)
				{
					continue;
				}
				PathPoint pathPoint2 = pathAbstract.Points[i + 1];
				// These fields are overwritten for every segment tested, best or not, so after the
				// scan they describe the segment where it stopped.
				result.pathPointA = pathPoint;
				result.pathPointB = pathPoint2;
				result.pathPointAIndex = i;
				result.pathPointBIndex = i + 1;
				Vector2 pointOnLine;
				// ProjectOnLine returns 1E+06 when the point lies outside the segment's span along
				// the Normal. For paths other than rivers, that sentinel is replaced by the
				// distance to the nearer end point, with A tried first unless its radius squared
				// reaches 1E+06. Rivers keep the sentinel.
				float distSqr = ProjectOnLine(point, pathPoint.Point, pathPoint2.Point, pathPoint.Normal, out pointOnLine);
				result.pointIsOnPointA = false;
				result.pointIsOnPointB = false;
				result.lastPointOnLine = pointOnLine;
				// A ratio of squared distances, so projecting halfway gives 0.25. When both
				// squared distances are zero the ratio is NaN, which Clamp passes through; hence
				// the check below.
				result.lastPointOnLineNormalizedDistance = Mathf.Clamp(DistanceSqr(pointOnLine, pathPoint.Point) / DistanceSqr(pathPoint2.Point, pathPoint.Point), 0f, 1f);
				if (!pathAbstract.Type.Equals(PathType.River) && distSqr == 1E+06f)
				{
					if (distSqr > pathPoint.RadiusSqr)
					{
						distSqr = DistanceSqr(pathPoint.Point, point);
						result.pointIsOnPointA = true;
						result.pointIsOnPointB = false;
					}
					if (DistanceSqr(pathPoint2.Point, point) < distSqr)
					{
						distSqr = DistanceSqr(pathPoint2.Point, point);
						result.pointIsOnPointA = false;
						result.pointIsOnPointB = true;
					}
				}
				if (distSqr < result.distance)
				{
					result.path = pathAbstract;
					result.HasData = true;
					result.distance = distSqr;
					result.pointIsOnRight = SideOf(pointOnLine, point) > 0f;
					// Radius squared interpolated between the two points by that ratio; 16 at A,
					// 36 at B and a ratio of 0.25 give 21.
					float radiusSqr = pathPoint.RadiusSqr + result.lastPointOnLineNormalizedDistance * (pathPoint2.RadiusSqr - pathPoint.RadiusSqr);
					if (float.IsNaN(result.lastPointOnLineNormalizedDistance))
					{
						radiusSqr = pathAbstract.RadiusSqr;
					}
					// An on-path hit ends this path's scan. The flag stays set, so each later path
					// is left after its first segment.
					if (distSqr <= radiusSqr)
					{
						result.isOnPath = true;
						break;
					}
				}
				if (result.isOnPath)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the side whose segment lies nearest the point within 1000 units, scaling vertices by
	/// CellSize. It considers only sides no longer than the point's distance from PointA. It
	/// returns a default Edge if no side qualifies, and ties go to the later side.
	/// </summary>
	private Edge GetClosestPreliminaryEdge(Vector2 point)
	{
		float closestDist = 1000f;
		Edge result = default(Edge);
		for (int i = 0; i < PreliminaryEdges.Count; i++)
		{
			Vector2 pointA = new Vector2(PreliminaryEdges[i].PointA.x, PreliminaryEdges[i].PointA.y) * RWGRules.Instance.CurrentRuleset.CellSize;
			Vector2 pointB = new Vector2(PreliminaryEdges[i].PointB.x, PreliminaryEdges[i].PointB.y) * RWGRules.Instance.CurrentRuleset.CellSize;
			float edgeLength = Vector2.Distance(pointA, pointB);
			float distFromA = Vector2.Distance(pointA, point);
			if (!(edgeLength > distFromA))
			{
				float segmentDist = GetDistanceToSegment(pointA, pointB, point);
				if (segmentDist <= closestDist)
				{
					result = PreliminaryEdges[i];
					closestDist = segmentDist;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Same search over every edge of LocalGraph, with the vertices scaled from grid units to world
	/// units. Returns null, with dist left at 1000, when no edge qualifies.
	/// </summary>
	public BenTools.Mathematics.VoronoiEdge GetClosestEdge(Vector2 point, out float dist)
	{
		dist = 1000f;
		BenTools.Mathematics.VoronoiEdge result = null;
		BenTools.Mathematics.VoronoiEdge[] edges = Enumerable.ToArray(LocalGraph.Edges);
		for (int i = 0; i < edges.Length; i++)
		{
			Vector2 vertexA = edges[i].VVertexA.ToVector2() * RWGRules.Instance.CurrentRuleset.CellSize;
			Vector2 vertexB = edges[i].VVertexB.ToVector2() * RWGRules.Instance.CurrentRuleset.CellSize;
			float edgeLength = Vector2.Distance(vertexA, vertexB);
			float distFromA = Vector2.Distance(vertexA, point);
			if (!(edgeLength > distFromA))
			{
				float segmentDist = GetDistanceToSegment(vertexA, vertexB, point);
				if (segmentDist <= dist)
				{
					result = edges[i];
					dist = segmentDist;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Treats normal as the segment's direction. The point's offset along it from lineStart gives
	/// projected, and the result is the squared distance from point to projected, which is a true
	/// distance only for a unit vector. Outside the span between the start and end offsets it
	/// returns the 1E+06 sentinel.
	/// </summary>
	private float ProjectOnLine(Vector2 point, Vector2 lineStart, Vector2 lineEnd, Vector2 normal, out Vector2 projected)
	{
		float startDot = Vector2.Dot(normal, lineStart);
		float endDot = Vector2.Dot(normal, lineEnd);
		float pointDot = Vector2.Dot(normal, point);
		projected = lineStart + normal * (pointDot - startDot);
		if (pointDot < startDot || pointDot > endDot)
		{
			return 1E+06f;
		}
		return DistanceSqr(projected, point);
	}

	/// <summary>
	/// Negated 2D cross product of a and b as vectors from the origin. It is positive when b is
	/// clockwise of a; a (1,0) and b (0,-1) give 1.
	/// </summary>
	private static float SideOf(Vector2 a, Vector2 b)
	{
		return (0f - a.x) * b.y + a.y * b.x;
	}

	private float GetDistanceToSegment(Vector2 segmentStart, Vector2 segmentEnd, Vector2 point)
	{
		return (float)DistanceToSegment(new double[2] { segmentStart.x, segmentStart.y }, new double[2] { segmentEnd.x, segmentEnd.y }, new double[2] { point.x, point.y }, stopInsideLineSegment: true);
	}

	/// <summary>
	/// Rise over run; equal x values divide by zero and give an infinite or NaN float.
	/// </summary>
	private float GetSlope(Vector2 a, Vector2 b)
	{
		return (a.y - b.y) / (a.x - b.x);
	}

	/// <summary>
	/// Dot product of AB with BC; it is positive when C lies past B along AB.
	/// </summary>
	private double DotProduct(double[] pointA, double[] pointB, double[] pointC)
	{
		double[] ab = new double[2];
		double[] bc = new double[2];
		ab[0] = pointB[0] - pointA[0];
		ab[1] = pointB[1] - pointA[1];
		bc[0] = pointC[0] - pointB[0];
		bc[1] = pointC[1] - pointB[1];
		return ab[0] * bc[0] + ab[1] * bc[1];
	}

	/// <summary>
	/// Cross product of AB with AC, the signed parallelogram area; it is positive when C is to the
	/// left of AB.
	/// </summary>
	private double CrossProduct(double[] pointA, double[] pointB, double[] pointC)
	{
		double[] ab = new double[2];
		double[] ac = new double[2];
		ab[0] = pointB[0] - pointA[0];
		ab[1] = pointB[1] - pointA[1];
		ac[0] = pointC[0] - pointA[0];
		ac[1] = pointC[1] - pointA[1];
		return ab[0] * ac[1] - ab[1] * ac[0];
	}

	/// <summary>
	/// Distance from C to the segment AB, or to the infinite line when stopInsideLineSegment is
	/// false. Past B it is the distance to B, before A the distance to A, and otherwise the
	/// perpendicular distance from the cross product. With A (0,0) and B (10,0), C (15,3) gives √34
	/// and C (5,3) gives 3.
	/// </summary>
	private double DistanceToSegment(double[] pointA, double[] pointB, double[] pointC, bool stopInsideLineSegment)
	{
		double lineDist = CrossProduct(pointA, pointB, pointC) / Distance(pointA, pointB);
		if (stopInsideLineSegment)
		{
			double endDot = DotProduct(pointA, pointB, pointC);
			if (endDot > 0.0)
			{
				return Distance(pointB, pointC);
			}
			double startDot = DotProduct(pointB, pointA, pointC);
			if (startDot > 0.0)
			{
				return Distance(pointA, pointC);
			}
		}
		return System.Math.Abs(lineDist);
	}

	/// <summary>
	/// Squared form of the method above, with no square roots: for the same A and B, C (15,3) gives
	/// 34 and C (5,3) gives 900/100 = 9.
	/// </summary>
	private double DistanceToSegmentSqr(double[] pointA, double[] pointB, double[] pointC, bool stopInsideLineSegment)
	{
		double cross = CrossProduct(pointA, pointB, pointC);
		double lineDistSqr = cross * cross / DistanceSquared(pointA, pointB);
		if (stopInsideLineSegment)
		{
			double endDot = DotProduct(pointA, pointB, pointC);
			if (endDot > 0.0)
			{
				return DistanceSquared(pointB, pointC);
			}
			double startDot = DotProduct(pointB, pointA, pointC);
			if (startDot > 0.0)
			{
				return DistanceSquared(pointA, pointC);
			}
		}
		return System.Math.Abs(lineDistSqr);
	}

	private float DistanceSqr(Vector2 pointA, Vector2 pointB)
	{
		Vector2 delta = pointA - pointB;
		return delta.x * delta.x + delta.y * delta.y;
	}

	private int DistanceSqr(Vector2i pointA, Vector2i pointB)
	{
		Vector2i delta = pointA - pointB;
		return delta.x * delta.x + delta.y * delta.y;
	}

	private double Distance(double[] pointA, double[] pointB)
	{
		double dx = pointA[0] - pointB[0];
		double dy = pointA[1] - pointB[1];
		return System.Math.Sqrt(dx * dx + dy * dy);
	}

	private double DistanceSquared(double[] pointA, double[] pointB)
	{
		double dx = pointA[0] - pointB[0];
		double dy = pointA[1] - pointB[1];
		return dx * dx + dy * dy;
	}

	/// <summary>
	/// Returns the same value on every call for this cell, seeded by seed plus the hash of the
	/// site's string.
	/// </summary>
	public float GetUniqueFloat()
	{
		int hashCode = Utils.GetStableHashCode(Center.Point.ToString());
		System.Random random = new System.Random(seed + hashCode);
		return (float)random.NextDouble();
	}

	public int GetUniqueIntInRange(int min, int max)
	{
		return GetUniqueIntInRange(min, max, 0);
	}

	/// <summary>
	/// The seed adds min and max, so a given range always returns the same value for this cell.
	/// Random.Next throws if min exceeds max, and returns min when the two are equal.
	/// </summary>
	public int GetUniqueIntInRange(int min, int max, int modifier)
	{
		int hashCode = Utils.GetStableHashCode(Center.Point.ToString());
		System.Random random = new System.Random(seed + hashCode + min + max);
		return random.Next(min, max);
	}

	/// <summary>
	/// Here modifier enters the seed, so different modifiers give different draws within one range.
	/// </summary>
	public int GetRandomInt(int min, int max, int modifier)
	{
		int hashCode = Utils.GetStableHashCode(Center.Point.ToString());
		System.Random random = new System.Random(seed + hashCode + modifier);
		return random.Next(min, max);
	}

	public float GetUniqueFloat(int offset)
	{
		int hashCode = Utils.GetStableHashCode(Center.Point.ToString());
		System.Random random = new System.Random(seed + hashCode + offset);
		return (float)random.NextDouble();
	}

	/// <summary>
	/// Tests a point in world units against LocalGraph.Corners, taken in their enumeration order
	/// and scaled from grid units.
	/// </summary>
	public bool IsPointInPoly(Vector2 point)
	{
		Vector[] corners = Enumerable.ToArray(LocalGraph.Corners);
		return IsPointInsideShape(corners, point);
	}

	/// <summary>
	/// Sums the signed angle from each corner to the next as seen from the point, in degrees
	/// (57.29578 converts from radians), closing from the last corner back to the first. A square
	/// around the point gives four turns of 90, for a sum of 360.
	/// </summary>
	public bool IsPointInsideShape(Vector[] corners, Vector2 point)
	{
		float angleSum = 0f;
		for (int i = 0; i < corners.Length; i++)
		{
			float dx = point.x - corners[i].ToVector2().x * RWGRules.Instance.CurrentRuleset.CellSize;
			float dy = point.y - corners[i].ToVector2().y * RWGRules.Instance.CurrentRuleset.CellSize;
			float nextDx = point.x - corners[(i + 1) % corners.Length].ToVector2().x * RWGRules.Instance.CurrentRuleset.CellSize;
			float nextDy = point.y - corners[(i + 1) % corners.Length].ToVector2().y * RWGRules.Instance.CurrentRuleset.CellSize;
			angleSum += Mathf.DeltaAngle(Mathf.Atan2(dy, dx) * 57.29578f, Mathf.Atan2(nextDy, nextDx) * 57.29578f);
		}
		// The turns from corner to corner add up to a whole turn around a point inside, and to none outside.
		if (Mathf.Abs(angleSum) > 180f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// An exit side has its road point at MidPoint rather than snapped to a vertex, and is over 500
	/// units long, since ABDistance is squared.
	/// </summary>
	private static bool IsExitEdge(Edge edge)
	{
		if (edge.RoadMidPoint == edge.MidPoint && edge.ABDistance > 250000f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Key for ordering exit sides by squared length.
	/// </summary>
	private static float GetABDistance(Edge edge)
	{
		return edge.ABDistance;
	}
}
