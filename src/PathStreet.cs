/*
 * A street path held at one fixed height. The constructor gives the base no end heights and stores
 * the height, and modifyPathShape only assigns it to every point. CalculateTrimming returns true
 * inside the radius, where terrain sits just below the path. In the band outside it blends terrain
 * on a steep curve and returns false, as it does beyond.
 */
using UnityEngine;

public class PathStreet : PathHighway
{
	public PathStreet(Vector2 pointA, Vector2 pointB, HubCell parent, float height, BlockValue _pathMaterial, float _pathRadius)
		: base(pointA, pointB, parent, -100f, -100f, pointA, pointB)
	{
		Type = PathType.Highway;
		this._height = height;
		
		// The radius is truncated to an int, so 2.7 becomes 2.
		SetupDefaults(128, _pathMaterial, 0, (int)_pathRadius);
 	}

	
	public override bool CalculateTrimming(Vector2 _point, ref float trimAmount, ref float terrainHeight, ref float heightAdditive, bool calculateTrimming)
	{
		Vector2 pointOnLine = Vector2.zero;
		float pointOnLineNormDist = 0f;
		PathPoint A = new PathPoint();
		PathPoint B = new PathPoint();
		float dist = getPointDistance(_point, ref pointOnLine, ref pointOnLineNormDist, ref A, ref B);
		float distFromBorder = parent.GetSqrDistanceFromClosestEdge(_point);
		float oldTrimAmount = trimAmount;
		if (dist < RadiusSqr)
		{
			if (calculateTrimming)
			{
				// A NaN segment position drops the terrain to 0 and returns without setting
				// heightAdditive.
				if (float.IsNaN(pointOnLineNormDist))
				{
					terrainHeight = 0;
					return true;
				}
				float t = pointOnLineNormDist;
				if (float.IsNaN(t))
				{
					t = 0.0001f;
				}
				// When A and B are points of this path both hold _height, so a street at 40
				// flattens terrain to 39.
				terrainHeight = A.Height + t * (B.Height - A.Height) - 1f;
				terrainHeight = Mathf.Clamp(terrainHeight, 0f, 255f);
				heightAdditive = -0.5f;
			}
			return true;
		}
		else if ((dist <= RadiusSqr + trimDistSqr))
		{
			if (calculateTrimming)
			{
				// Two square roots give the fourth root of the fraction, so 0.0625 becomes 0.5.
				// With reference 39 and terrain 20 the result is 39 + (20 − 39) × 0.5 = 29.5.
				trimAmount = Mathf.Clamp((dist - RadiusSqr) / trimDistSqr, 0f, 1f);
				trimAmount = Mathf.Sqrt(trimAmount);
				trimAmount = Mathf.Sqrt(trimAmount);

				float terrainHeightReference = A.Height + pointOnLineNormDist * (B.Height - A.Height) - 1f;
				float diff = 0f;
				if (float.IsNaN(pointOnLineNormDist))
				{
					terrainHeight = B.Height;
				}
				else
				{
					diff = terrainHeight - terrainHeightReference;
					diff *= trimAmount;
					float finalHeight = terrainHeightReference + diff;
					terrainHeight = finalHeight;
				}
				// Unlike PathFoot, this band hands trimAmount 1 back to the caller.
				trimAmount = 1f;
				heightAdditive = -0.5f;
			}
		}
		return false;
	}
    
	protected override void modifyPathShape()
	{
		generatePointHeights();
	}
	
	protected override void generatePointHeights()
	{
		for (int i = 0; i < this.Points.Count; i++)
		{
			PathPoint point = this.Points[i];
			point.Height = _height;
			this.Points[i] = point;
		}
	}
	
    private float _height;
}
