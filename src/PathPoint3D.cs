using UnityEngine;

/// <summary>A point on a cave tunnel: where it is, the direction to the next point and the squared radius there.</summary>
public struct PathPoint3D
{
	public CaveAbstract Parent;

	public Vector3 Point;

	public Vector3 Normal;

	public float RadiusSqr;
}
