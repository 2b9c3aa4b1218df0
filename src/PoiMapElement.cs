using System.Collections.Generic;

/// <summary>What a colour of the points-of-interest map lays down: a block, maybe a decal on it and a block on top.</summary>
public class PoiMapElement
{
	public BlockValue m_BlockValue;

	public string m_sBlockName;

	public List<PoiMapDecal> decals = new List<PoiMapDecal>();

	public List<PoiMapBlock> blocksOnTop = new List<PoiMapBlock>();

	/// <summary>One decal by the chances (they add up to at most 1), or null.</summary>
	public PoiMapDecal GetRandomDecal(System.Random _random)
	{
		return pick(decals, d => d.prob, _random);
	}

	/// <summary>One block on top by the chances (they add up to at most 1), or null.</summary>
	public PoiMapBlock GetRandomBlockOnTop(System.Random _random)
	{
		return pick(blocksOnTop, b => b.prob, _random);
	}

	private static T pick<T>(List<T> _list, System.Func<T, float> _prob, System.Random _random) where T : class
	{
		double r = _random.NextDouble();
		foreach (T t in _list)
		{
			if ((r -= _prob(t)) < 0)
			{
				return t;
			}
		}
		return null;
	}
}
