using UnityEngine;

/// <summary>Where a held item sits at the gun joint, by the item's hold type.</summary>
public static class AnimationGunjointOffsetData
{
	public struct AnimationGunjointOffsets
	{
		public Vector3 position;

		public Vector3 rotation;

		public AnimationGunjointOffsets(Vector3 _position, Vector3 _rotation)
		{
			position = _position;
			rotation = _rotation;
		}
	}

	public static AnimationGunjointOffsets[] AnimationGunjointOffset = new AnimationGunjointOffsets[32];
}
