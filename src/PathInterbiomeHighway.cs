using UnityEngine;

/// <summary>A straight highway between two cells, following the terrain.</summary>
public class PathInterbiomeHighway : PathHighway
{
	public PathInterbiomeHighway(Vector2 _pointA, Vector2 _pointB, HubCell _parent)
		: base(_pointA, _pointB, _parent, -100f, -100f, _pointA, _pointB)
	{
	}
}
