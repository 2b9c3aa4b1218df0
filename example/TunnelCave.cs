using UnityEngine;

/// <summary>The one tunnel the host builds: the base's walk, smoothing and widths, no branches of its own.</summary>
public class TunnelCave : CaveAbstract
{
	public TunnelCave(Vector3 _startPoint, HubCell _parent) : base(_startPoint, _parent)
	{
	}
}
