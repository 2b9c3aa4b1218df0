using System.Collections.Generic;
using RWG;
using UnityEngine;

/// <summary>
/// The world generator of a game: its seed, the grid of biome cells (each centre lies at a seeded
/// place inside its grid square), the terrain heights and biomes, and the cells made so far.
/// </summary>
public class RandomWorldGenerator
{
	/// <summary>Small helpers of the generator: line normals, squared distances and a seeded shuffle.</summary>
	public static class XUtils
	{
		public static Vector2 GetLineNormalRight(Vector2 _direction)
		{
			return new Vector2(_direction.y, 0f - _direction.x);
		}

		public static Vector2 GetLineNormalLeft(Vector2 _direction)
		{
			return new Vector2(0f - _direction.y, _direction.x);
		}

		/// <summary>The right normal of the line from the point (x, z of the first) to the second.</summary>
		public static Vector2 GetLineNormalRight(Vector3 _from, Vector2 _to)
		{
			return GetLineNormalRight((_to - new Vector2(_from.x, _from.z)).normalized);
		}

		public static float DistanceSqr(Vector3 _a, Vector3 _b)
		{
			return (_a - _b).sqrMagnitude;
		}

		public static float DistSqr(Vector2 _a, Vector2 _b)
		{
			return (_a.x - _b.x) * (_a.x - _b.x) + (_a.y - _b.y) * (_a.y - _b.y);
		}

		/// <summary>Shuffles with a stream of its own drawn from the seed: the prefab picks then sample a System.Random of the same seed, whose draws must not be the shuffle's.</summary>
		public static void Shuffle<T>(int _seed, ref List<T> _list)
		{
			System.Random random = new System.Random(new System.Random(_seed).Next());
			for (int i = _list.Count - 1; i > 0; i--)
			{
				int j = random.Next(i + 1);
				T t = _list[i];
				_list[i] = _list[j];
				_list[j] = t;
			}
		}
	}

	public static RandomWorldGenerator Instance;

	/// <summary>World units to a terrain module's units.</summary>
	public static float TerrainDetailSpacing = 1f;

	public Bezier Bezier = new Bezier();

	public int Seed;

	public BiomeGeneratorFromBiomeCellData biomeProvider;

	/// <summary>The biomes by id.</summary>
	public BiomeDefinition[] BiomeDefinitions;

	private Dictionary<Vector2i, HubCell> cells = new Dictionary<Vector2i, HubCell>();

	private Dictionary<Vector2i, Vector2> offsets = new Dictionary<Vector2i, Vector2>();

	public RandomWorldGenerator(int _seed)
	{
		Seed = _seed;
		biomeProvider = new BiomeGeneratorFromBiomeCellData(_seed);
		BiomeDefinitions = new BiomeDefinition[256];
		foreach (BiomeDefinition biome in RWGRules.Instance.Biomes)
		{
			BiomeDefinitions[biome.m_Id] = biome;
			biome.m_Terrain?.SetSeed(_seed);
		}
	}

	/// <summary>
	/// Starts the world generator of a new game from the world seed of the game options, and makes
	/// the cells around the player's position.
	/// </summary>
	public static void StartNewGame(string _worldSeed, Vector3 _playerPos)
	{
		int seed;
		if (!int.TryParse(_worldSeed, out seed))
		{
			seed = Utils.GetStableHashCode(_worldSeed);
		}
		Instance = new RandomWorldGenerator(seed);
		Instance.GenerateCellsAround(_playerPos);
	}

	/// <summary>Makes the cell that holds the position and its eight neighbours.</summary>
	public void GenerateCellsAround(Vector3 _worldPos)
	{
		Vector2i gridPos = GetGridPosFromWorldPos(new Vector2(_worldPos.x, _worldPos.z));
		for (int y = gridPos.y - 1; y <= gridPos.y + 1; y++)
		{
			for (int x = gridPos.x - 1; x <= gridPos.x + 1; x++)
			{
				GetBiomeCell(new Vector2i(x, y));
			}
		}
	}

	/// <summary>The cell at the grid position, laid out the first time it is asked for.</summary>
	public HubCell GetBiomeCell(Vector2i _gridPos)
	{
		if (!cells.TryGetValue(_gridPos, out HubCell cell))
		{
			cell = new HubCell(_gridPos);
			cells.Add(_gridPos, cell);
			cell.GenerateVoronoiGraph(Seed);
			cell.GenerateDetails();
		}
		return cell;
	}

	/// <summary>The centre of the cell at the grid position, in cell units.</summary>
	public Vector2 GetBiomeOffset(Vector2i _gridPos)
	{
		if (!offsets.TryGetValue(_gridPos, out Vector2 offset))
		{
			System.Random random = new System.Random(Seed ^ (_gridPos.x * 73856093) ^ (_gridPos.y * 19349663));
			offset = new Vector2(_gridPos.x + 0.1f + 0.8f * (float)random.NextDouble(), _gridPos.y + 0.1f + 0.8f * (float)random.NextDouble());
			offsets.Add(_gridPos, offset);
		}
		return offset;
	}

	public Vector2 GetBiomeOffset(Vector2 _gridPos)
	{
		return GetBiomeOffset(new Vector2i(Mathf.FloorToInt(_gridPos.x), Mathf.FloorToInt(_gridPos.y)));
	}

	public bool BiomeCellExists(Vector2 _centerOffset)
	{
		return cells.ContainsKey(new Vector2i(Mathf.FloorToInt(_centerOffset.x), Mathf.FloorToInt(_centerOffset.y)));
	}

	/// <summary>The cell whose centre is the offset; with _generate it is made if it was not yet.</summary>
	public HubCell GetBiomeCellByCenterOffset(Vector2 _centerOffset, bool _generate)
	{
		Vector2i gridPos = new Vector2i(Mathf.FloorToInt(_centerOffset.x), Mathf.FloorToInt(_centerOffset.y));
		if (!_generate && !cells.ContainsKey(gridPos))
		{
			return null;
		}
		return GetBiomeCell(gridPos);
	}

	/// <summary>The grid position of the cell whose centre is nearest the world position.</summary>
	public Vector2i GetGridPosFromWorldPos(Vector2 _worldPos)
	{
		Vector2 pos = _worldPos / RWGRules.Instance.CurrentRuleset.CellSize;
		int gx = Mathf.FloorToInt(pos.x);
		int gy = Mathf.FloorToInt(pos.y);
		Vector2i result = new Vector2i(gx, gy);
		float best = float.MaxValue;
		for (int y = gy - 2; y <= gy + 2; y++)
		{
			for (int x = gx - 2; x <= gx + 2; x++)
			{
				float dist = XUtils.DistSqr(pos, GetBiomeOffset(new Vector2i(x, y)));
				if (dist < best)
				{
					best = dist;
					result = new Vector2i(x, y);
				}
			}
		}
		return result;
	}

	/// <summary>The cell that holds the world column; with _generate it is made if it was not yet, else null then.</summary>
	public HubCell GetBiomeCellByWorldPos(int _seed, float _x, float _z, bool _generate)
	{
		return GetBiomeCellByCenterOffset(GetBiomeOffset(GetGridPosFromWorldPos(new Vector2(_x, _z))), _generate);
	}

	/// <summary>The cell that holds the world column, made if it was not yet.</summary>
	public HubCell GetBiomeCellByWorldPos(int _x, int _z)
	{
		return GetBiomeCell(GetGridPosFromWorldPos(new Vector2(_x, _z)));
	}
}
