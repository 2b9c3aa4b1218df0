using UnityEngine;

/// <summary>A town hub: one of the hub layouts of its township, picked by the hub's random.</summary>
public class HGTown : HGHubLayout
{
	public HGTown(HubCell _hubCell, Vector2 _position, int _seed, System.Random _random)
		: base(_hubCell, _position, _seed, _random, HubCell.TownshipType.Town, RWG.RWGRules.Instance.GetRandomHubLayout(HubCell.TownshipType.Town, _random))
	{
	}
}
