using System.Collections.Generic;
using UnityEngine;

/// <summary>A path through a cell: its points, width, material and the box it shapes terrain in.</summary>
public abstract class PathAbstract
{
	public List<PathPoint> Points = new List<PathPoint>();

	public Rect BoundingBox;

	public float Radius;

	public float RadiusSqr;

	public PathType Type;

	public BlockValue PathMaterial;

	public bool IsInBoundingBox(Vector2 _point)
	{
		return BoundingBox.Contains(_point);
	}

	/// <summary>Shapes the terrain height at a point; true when the point is on the path.</summary>
	public virtual bool CalculateTrimming(Vector2 _point, ref float trimAmount, ref float terrainHeight, ref float heightAdditive, bool calculateTrimming)
	{
		return false;
	}
}
