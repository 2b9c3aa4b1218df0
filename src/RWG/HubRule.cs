using System.Collections.Generic;
using UnityEngine;

namespace RWG
{
	/// <summary>The rules of a cell's hub: its layout or type, size, roads and the spawn rules of its lots.</summary>
	public class HubRule
	{
		public float Prob;

		public string HubLayoutName;

		public HubCell.BiomeCellType HubType;

		public int PathRadius;

		public BlockValue PathMaterial;

		public Vector2 WidthMinMax;

		public Vector2 HeightMinMax;

		public List<string> PrefabSpawnRules = new List<string>();

		public bool HasHubLayout => !string.IsNullOrEmpty(HubLayoutName);

		public PrefabSpawnRule GetRandomPrefabSpawnRule(Vector2 _position)
		{
			return RWGRules.Instance.PrefabSpawnRules[PrefabSpawnRules[new System.Random(RWGRules.PosSeed((int)_position.x, (int)_position.y)).Next(PrefabSpawnRules.Count)]];
		}
	}
}
