using System.Collections.Generic;
using UnityEngine;

namespace RWG
{
	/// <summary>The rules of a cell's wilderness: how many prefabs, their spawn rules and their footpaths.</summary>
	public class WildernessRule
	{
		public float Prob;

		public Vector2 SpawnMinMax;

		public int PathRadius;

		public BlockValue PathMaterial;

		public List<string> PrefabSpawnRules = new List<string>();

		public PrefabSpawnRule GetRandomPrefabSpawnRule(Vector2 _position)
		{
			return RWGRules.Instance.PrefabSpawnRules[PrefabSpawnRules[new System.Random(RWGRules.PosSeed((int)_position.x, (int)_position.y)).Next(PrefabSpawnRules.Count)]];
		}
	}
}
