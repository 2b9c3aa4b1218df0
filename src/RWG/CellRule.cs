using System.Collections.Generic;
using UnityEngine;

namespace RWG
{
	/// <summary>The rules of one kind of cell: how many caves, and its hub and wilderness rules.</summary>
	public class CellRule
	{
		public float Prob;

		public Vector2 CavesMinMax;

		public List<HubRule> HubRules = new List<HubRule>();

		public List<WildernessRule> WildernessRules = new List<WildernessRule>();

		public HubRule GetRandomHubRule(Vector2 _position)
		{
			return RWGRules.Pick(HubRules, (int)_position.x, (int)_position.y);
		}

		public WildernessRule GetRandomWildernessRule(Vector2 _position)
		{
			return RWGRules.Pick(WildernessRules, (int)_position.x, (int)_position.y);
		}
	}
}
