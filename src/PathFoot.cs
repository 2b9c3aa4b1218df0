/*
 * Describes a path between two points, built on PathHighway with 20 smooth points per curve, 15
 * subdivisions and a given material and radius. jigglePath shifts each interior point sideways
 * onto nearby lower ground and tapers the shift near the ends. generatePointHeights samples
 * terrain and eases heights toward the optional end heights. CalculateTrimming flattens terrain
 * inside the radius and blends it in the band beyond. It uses the distance, segment position and
 * endpoints that getPointDistance returns.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PathFoot : PathHighway
{
	/// <summary>
	/// End heights of -100 or less mean no target, because generatePointHeights only eases toward a
	/// height above -100.
	/// </summary>
	public PathFoot(Vector2 pointA, Vector2 pointB, HubCell parent, BlockValue pathMaterial,  int radius, float pointAHeight = -100f, float pointBHeight = -100f) : base(pointA, pointB, parent, pointAHeight, pointBHeight, pointA, pointB)
	{
		this.pointAHeight = pointAHeight;
		this.pointBHeight = pointBHeight;
		this.Type = PathType.Highway;
		this.smoothPointsOnCurve = 20;
		this.subdivisions = 15;
		this.SetupDefaults(0, pathMaterial, 32, radius);
	}

	protected override void jigglePath(float offsetDist) 
	{
		List<PathPoint> newPoints = new List<PathPoint>();
		BiomeGeneratorFromBiomeCellData provider = RandomWorldGenerator.Instance.biomeProvider;
		newPoints.Add(this.Points[0]);
		PathPoint firstPoint = this.Points[0];
		System.Random rand = new System.Random(Utils.GetStableHashCode(firstPoint.Point.ToString()));
		float offset = offsetDist * 2f;
		{
			int i = 1;
			while(i < this.Points.Count - 1)
			{
				PathPoint point = this.Points[i];
				// Squared distances are compared with 64 squared, so the taper covers 64 units
				// from either end. Example: offsetDist 3 gives offset 6, and a point 32 units from
				// the start keeps 1024 / 4096 of it, which is 1.5.
				float distFromStart = RandomWorldGenerator.XUtils.DistSqr(point.Point, this.Points[0].Point);
				float distFromEnd = RandomWorldGenerator.XUtils.DistSqr(point.Point, this.Points[this.Points.Count - 1].Point);
				float distFromEndOrStart = 64f * 64f;
				offset = offsetDist * 2f;
				if (distFromEnd < distFromEndOrStart)
				{
					offset *= distFromEnd / distFromEndOrStart;
				}
				if (distFromStart < distFromEndOrStart)
				{
					offset *= distFromStart / distFromEndOrStart;
				}
				// Reads each point's Normal, so normals must be current before this runs;
				// GenerateNormals fills them.
				Vector2 left = RandomWorldGenerator.XUtils.GetLineNormalLeft(this.Points[i].Normal) * offset;
				Vector2 right = RandomWorldGenerator.XUtils.GetLineNormalRight(this.Points[i].Normal) * offset;
				float height = provider.GetFullHeightAt(point.Point.x, point.Point.y);
				float leftHeight = provider.GetFullHeightAt(point.Point.x + left.x, point.Point.y + left.y);
				float rightHeight = provider.GetFullHeightAt(point.Point.x + right.x, point.Point.y + right.y);
				float newX = point.Point.x;
				float newY = point.Point.y;
				// A side wins if its ground is positive and lower than the current best, or if the
				// current best is below zero and the side is higher. Right is tested against the
				// updated height, so with centre 10, left 8 and right 9 the left spot stays.
				if ((leftHeight > 0f && leftHeight < height) || (leftHeight > height && height < 0f))
				{
					height = leftHeight;
					newX = point.Point.x + left.x;
					newY = point.Point.y + left.y;
				}
				if ((rightHeight > 0f && rightHeight < height) || (rightHeight > height && height < 0f))
				{
					height = rightHeight;
					newX = point.Point.x + right.x;
					newY = point.Point.y + right.y;
				}
				// Coordinates are truncated toward zero, so (12.7, -3.4) becomes (12, -3).
				Vector2 newPoint = new Vector2((int)newX, (int)newY);
				PathPoint tmp = new PathPoint();
				tmp.Parent = this;
				tmp.Point = newPoint;
				tmp.Height = height;
				newPoints.Add(tmp);
				i++;
			}
		}
		// The endpoints are kept unchanged, so a single-point path ends up holding that point
		// twice.
		newPoints.Add(this.Points[this.Points.Count - 1]);
		this.Points.Clear();
		this.Points.AddRange(newPoints);
	}

	public override bool CalculateTrimming(Vector2 _point, ref float trimAmount, ref float terrainHeight, ref float heightAdditive, bool calculateTrimming)
	{
		Vector2 pointOnLine = Vector2.zero;
		float pointOnLineNormDist = 0f;
		PathPoint A = default(PathPoint);
		PathPoint B = default(PathPoint);
		float dist = this.getPointDistance(_point, ref pointOnLine, ref pointOnLineNormDist, ref A, ref B);
		float distFromBorder = this.parent.GetSqrDistanceFromClosestEdge(_point);
		float oldTrimAmount = trimAmount;
		// Inside the radius the terrain is set 1 below the path height interpolated from A to B
		// and clamped to 0..255. For A at 10, B at 20 and t 0.25 that gives 11.5. A NaN segment
		// position falls back to the nearer endpoint's height.
		if (dist < base.RadiusSqr)
		{
			if (calculateTrimming)
			{
				if (float.IsNaN(pointOnLineNormDist))
				{
					float distA = RandomWorldGenerator.XUtils.DistSqr(_point, A.Point);
					float distB = RandomWorldGenerator.XUtils.DistSqr(_point, B.Point);
					if (distB < distA)
					{
						terrainHeight = B.Height;
					}
					else
					{
						terrainHeight = A.Height;
					}
					heightAdditive = -0.5f;
					return false;
				}
				float t = pointOnLineNormDist;
				terrainHeight = A.Height + t * (B.Height - A.Height) - 1f;
				terrainHeight = Mathf.Clamp(terrainHeight, 0f, 255f);
				heightAdditive = -0.5f;
			}
			return false;
		}
		// In the trim band the fraction runs from 0 at the radius to 1 at the outer edge and
		// blends from the path reference toward the incoming terrain. Reference 11.5, terrain 20
		// and fraction 0.5 give 15.75.
		if (dist <= base.RadiusSqr + trimDistSqr)
		{
			if (calculateTrimming)
			{
				trimAmount = (dist - base.RadiusSqr) / trimDistSqr;
				trimAmount = Mathf.Clamp(trimAmount, 0f, 1f);
				// Computed before the NaN test and replaced by the nearer endpoint's height when
				// the segment position is NaN.
				float terrainHeightReference = A.Height + pointOnLineNormDist * (B.Height - A.Height) - 1f;
				if (float.IsNaN(pointOnLineNormDist))
				{
					float distA = RandomWorldGenerator.XUtils.DistSqr(_point, A.Point);
					float distB = RandomWorldGenerator.XUtils.DistSqr(_point, B.Point);
					if (distB < distA)
					{
						terrainHeightReference = B.Height;
					}
					else
					{
						terrainHeightReference = A.Height;
					}
				}
				float diff = terrainHeight - terrainHeightReference;
				diff *= trimAmount;
				float finalHeight = terrainHeightReference + diff;
				terrainHeight = finalHeight;
				// The caller's trimAmount is restored, so the fraction only weights this blend.
				trimAmount = oldTrimAmount;
				heightAdditive = -0.5f;
			}
			return false;
		}
		// Every branch of this method returns false.
		return false;
	}

	protected virtual void generatePointHeights()
	{
		BiomeGeneratorFromBiomeCellData provider = RandomWorldGenerator.Instance.biomeProvider;
		for (int i = 0; i < this.Points.Count; i++)
		{
			PathPoint point = this.Points[i];
			float height = provider.GetFullHeightAt(point.Point.x, point.Point.y);
			float distFromStart = RandomWorldGenerator.XUtils.DistSqr(point.Point, this.Points[0].Point);
			float distFromEnd = RandomWorldGenerator.XUtils.DistSqr(point.Point, this.Points[this.Points.Count - 1].Point);
			// Squared distances checked against 64 cover 8 units. Terrain 10, pointAHeight 20 and
			// a point 4 units from the start give 10 + 10 × (1 − 16 / 64) = 17.5. The start target
			// wins when a point is near both ends.
			float distFromEndOrStart = 64f;
			if (distFromStart < distFromEndOrStart && this.pointAHeight > -100f)
			{
				float targetHeight = this.pointAHeight - height;
				targetHeight *= 1f - distFromStart / distFromEndOrStart;
				point.Height = height + targetHeight;
			}
			else if (distFromEnd < distFromEndOrStart && this.pointBHeight > -100f)
			{
				float targetHeight = this.pointBHeight - height;
				targetHeight *= 1f - distFromEnd / distFromEndOrStart;
				point.Height = height + targetHeight;
			}
			else
			{
				point.Height = height;
			}
			// Eased or sampled heights below zero are raised to 0.
			if (point.Height < 0f)
			{
				point.Height = 0f;
			}
			this.Points[i] = point;
		}
	}

	protected override float getPointDistance(Vector2 _point, ref Vector2 lastPointOnLine, ref float lastPOLNormDist, ref PathPoint pointA, ref PathPoint pointB)
	{
		// Returns a fixed squared distance of 100000000 for every point and leaves the ref outputs
		// as the caller passed them.
		return 100000000f;
	}

}
