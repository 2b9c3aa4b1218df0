using UnityEngine;

/// <summary>A city hub: one of the hub layouts of its township, picked by the hub's random.</summary>
public class HGCity : HGHubLayout
{
	public HGCity(HubCell _hubCell, Vector2 _position, int _seed, System.Random _random)
		: base(_hubCell, _position, _seed, _random, HubCell.TownshipType.City, RWG.RWGRules.Instance.GetRandomHubLayout(HubCell.TownshipType.City, _random))
	{
	}
}
