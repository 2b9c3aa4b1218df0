using System.Collections.Generic;
using RWG;
using UnityEngine;

/// <summary>
/// The base of a hub generator: the hub's cell, position, random, township and height, and the
/// paths, lots and exit points that Init lays out.
/// </summary>
public abstract class HGAbstract
{
	public HubCell hubCell;

	public Vector2 position;

	public System.Random random;

	public HubCell.TownshipType township;

	public int Height;

	public PrefabSpawnRule prefabSpawnRule;

	public List<PathAbstract> paths = new List<PathAbstract>();

	public List<HubCell.Lot> lots = new List<HubCell.Lot>();

	public List<Vector3> hubExitPoints = new List<Vector3>();

	public Vector2 blockSize;

	public Vector2 hubSizeInCityBlocks;

	public int pathWidth;

	public BlockValue pathMaterial;

	public Rect BoundingBox;

	public HGAbstract(HubCell _hubCell, Vector2 _position, int _seed, System.Random _random)
	{
		hubCell = _hubCell;
		position = _position;
		random = _random;
	}

	/// <summary>Takes the path width and material from the cell's hub rule; the bounding box starts at the position.</summary>
	public virtual void Init()
	{
		pathWidth = hubCell.HubRule.PathRadius * 2;
		pathMaterial = hubCell.HubRule.PathMaterial;
		BoundingBox = new Rect(position, Vector2.zero);
	}

	public IEnumerable<PathAbstract> GetPaths()
	{
		return paths;
	}

	public IEnumerable<HubCell.Lot> GetLots()
	{
		return lots;
	}

	public List<Vector3> GetHubExitPoints()
	{
		return hubExitPoints;
	}

	/// <summary>Levels the ground to the hub's height inside its box, blending back to the height given over 128 blocks around it.</summary>
	public void SetModifiedTerrainHeight(ref float _fullHeight, int _x, int _z)
	{
		float dx = Mathf.Max(Mathf.Max(BoundingBox.xMin - _x, _x - BoundingBox.xMax), 0f);
		float dz = Mathf.Max(Mathf.Max(BoundingBox.yMin - _z, _z - BoundingBox.yMax), 0f);
		float t = Mathf.Clamp01(Mathf.Sqrt(dx * dx + dz * dz) / 128f);
		_fullHeight = Mathf.Lerp(Height - TerrainFromBiomeCellData.BaseHeight, _fullHeight, t * t * (3f - 2f * t));
	}
}
