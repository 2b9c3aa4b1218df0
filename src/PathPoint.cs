using UnityEngine;

/// <summary>A point of a path: where it is, its direction to the next point, height and squared radius.</summary>
public struct PathPoint
{
	public Vector2 Point;

	public Vector2 Normal;

	public float Height;

	public float RadiusSqr;

	public PathAbstract Parent;
}
