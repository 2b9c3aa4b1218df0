using UnityEngine;

public static class GameUtils
{
	/// <summary>The first object tagged _tag anywhere below _t, depth first, or null.</summary>
	public static Transform FindTagInChilds(Transform _t, string _tag)
	{
		foreach (Transform child in _t)
		{
			if (child.CompareTag(_tag))
			{
				return child;
			}
			Transform found = FindTagInChilds(child, _tag);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
