using UnityEngine;

/// <summary>The centre of a biome cell, in cell units.</summary>
public struct BiomeCenter
{
	public Vector2 Point;
}
