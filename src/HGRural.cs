using UnityEngine;

/// <summary>A rural hub: one of the hub layouts of its township, picked by the hub's random.</summary>
public class HGRural : HGHubLayout
{
	public HGRural(HubCell _hubCell, Vector2 _position, int _seed, System.Random _random)
		: base(_hubCell, _position, _seed, _random, HubCell.TownshipType.Rural, RWG.RWGRules.Instance.GetRandomHubLayout(HubCell.TownshipType.Rural, _random))
	{
	}
}
