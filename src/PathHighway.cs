using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A road from point A to point B along a curve pulled toward two control points, as wide as the
/// cell's hub rule says. SetupDefaults lays it out (again, for a subclass): points on the curve,
/// normals, jiggle, heights, radii and the bounding box.
/// </summary>
public class PathHighway : PathAbstract
{
	protected HubCell parent;

	protected float pointAHeight;

	protected float pointBHeight;

	protected int smoothPointsOnCurve;

	protected int subdivisions;

	protected float trimDistSqr;

	private Vector2 pointA;

	private Vector2 pointB;

	private Vector2 controlA;

	private Vector2 controlB;

	private int jiggleDist;

	public PathHighway(Vector2 _pointA, Vector2 _pointB, HubCell _parent, float _pointAHeight, float _pointBHeight, Vector2 _controlA, Vector2 _controlB)
	{
		parent = _parent;
		pointA = _pointA;
		pointB = _pointB;
		pointAHeight = _pointAHeight;
		pointBHeight = _pointBHeight;
		controlA = _controlA;
		controlB = _controlB;
		Type = PathType.Highway;
		smoothPointsOnCurve = 2;
		subdivisions = 16;
		SetupDefaults(64, _parent.HubRule != null ? _parent.HubRule.PathMaterial : BlockValue.Air, 0, _parent.HubRule != null ? _parent.HubRule.PathRadius : 4);
	}

	/// <summary>Lays the path out with its blend distance, material, jiggle distance and radius.</summary>
	public void SetupDefaults(int _trimDist, BlockValue _pathMaterial, int _jiggleDist, int _radius)
	{
		trimDistSqr = _trimDist * _trimDist;
		PathMaterial = _pathMaterial;
		jiggleDist = _jiggleDist;
		Radius = _radius;
		RadiusSqr = _radius * _radius;
		Points.Clear();
		for (int i = 0; i <= subdivisions; i++)
		{
			float t = (float)i / subdivisions;
			float u = 1f - t;
			PathPoint point = default(PathPoint);
			point.Parent = this;
			point.Point = pointA * (u * u * u) + controlA * (3f * u * u * t) + controlB * (3f * u * t * t) + pointB * (t * t * t);
			Points.Add(point);
		}
		HubGenerationHelper.GenerateNormals(this);
		modifyPathShape();
		HubGenerationHelper.GenerateNormals(this);
		Vector2 min = Points[0].Point;
		Vector2 max = Points[0].Point;
		for (int i = 0; i < Points.Count; i++)
		{
			PathPoint point = Points[i];
			point.RadiusSqr = RadiusSqr;
			point.Parent = this;
			Points[i] = point;
			min = new Vector2(Mathf.Min(min.x, point.Point.x), Mathf.Min(min.y, point.Point.y));
			max = new Vector2(Mathf.Max(max.x, point.Point.x), Mathf.Max(max.y, point.Point.y));
		}
		float border = Radius + _trimDist;
		BoundingBox = Rect.MinMaxRect(min.x - border, min.y - border, max.x + border, max.y + border);
	}

	protected virtual void modifyPathShape()
	{
		jigglePath(jiggleDist);
		generatePointHeights();
	}

	/// <summary>A highway keeps its curve; a footpath moves its points sideways.</summary>
	protected virtual void jigglePath(float offsetDist)
	{
	}

	/// <summary>
	/// Terrain height at each point, moved toward the pinned end heights (above -100) along the
	/// path, then evened out with its neighbours smoothPointsOnCurve times.
	/// </summary>
	protected virtual void generatePointHeights()
	{
		BiomeGeneratorFromBiomeCellData provider = RandomWorldGenerator.Instance.biomeProvider;
		for (int i = 0; i < Points.Count; i++)
		{
			PathPoint point = Points[i];
			float t = (float)i / (Points.Count - 1);
			point.Height = provider.GetFullHeightAt(point.Point.x, point.Point.y);
			if (pointAHeight > -100f)
			{
				point.Height += (pointAHeight - point.Height) * (1f - t);
			}
			if (pointBHeight > -100f)
			{
				point.Height += (pointBHeight - point.Height) * t;
			}
			Points[i] = point;
		}
		for (int pass = 0; pass < smoothPointsOnCurve; pass++)
		{
			for (int i = 1; i < Points.Count - 1; i++)
			{
				PathPoint point = Points[i];
				point.Height = (Points[i - 1].Height + point.Height + Points[i + 1].Height) / 3f;
				Points[i] = point;
			}
		}
	}

	/// <summary>
	/// Squared distance from the point to the nearest segment; gives the nearest point on it, how
	/// far along the segment that lies (0 to 1) and the segment's ends.
	/// </summary>
	protected virtual float getPointDistance(Vector2 _point, ref Vector2 lastPointOnLine, ref float lastPOLNormDist, ref PathPoint pointA, ref PathPoint pointB)
	{
		float result = 100000000f;
		for (int i = 0; i < Points.Count - 1; i++)
		{
			Vector2 a = Points[i].Point;
			Vector2 ab = Points[i + 1].Point - a;
			float t = Mathf.Clamp01(Vector2.Dot(_point - a, ab) / Vector2.Dot(ab, ab));
			Vector2 onLine = a + ab * t;
			float dist = RandomWorldGenerator.XUtils.DistSqr(_point, onLine);
			if (dist < result)
			{
				result = dist;
				lastPointOnLine = onLine;
				lastPOLNormDist = t;
				pointA = Points[i];
				pointB = Points[i + 1];
			}
		}
		return result;
	}

	/// <summary>Flat at the path's height inside the radius (true), blended back to the terrain over the trim distance.</summary>
	public override bool CalculateTrimming(Vector2 _point, ref float trimAmount, ref float terrainHeight, ref float heightAdditive, bool calculateTrimming)
	{
		Vector2 pointOnLine = Vector2.zero;
		float t = 0f;
		PathPoint a = default(PathPoint);
		PathPoint b = default(PathPoint);
		float dist = getPointDistance(_point, ref pointOnLine, ref t, ref a, ref b);
		float pathHeight = a.Height + t * (b.Height - a.Height);
		if (dist < RadiusSqr)
		{
			if (calculateTrimming)
			{
				terrainHeight = pathHeight;
			}
			return true;
		}
		if (dist <= RadiusSqr + trimDistSqr && calculateTrimming)
		{
			trimAmount = Mathf.Clamp01((dist - RadiusSqr) / trimDistSqr);
			terrainHeight = pathHeight + (terrainHeight - pathHeight) * trimAmount;
		}
		return false;
	}
}
