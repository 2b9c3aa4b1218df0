using UnityEngine;

public static class TransformExtensions
{
	/// <summary>The first object named _name anywhere below _t, depth first, or null.</summary>
	public static Transform FindInChilds(this Transform _t, string _name)
	{
		foreach (Transform child in _t)
		{
			if (child.name == _name)
			{
				return child;
			}
			Transform found = child.FindInChilds(_name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
