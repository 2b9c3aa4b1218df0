// Engine stand-in: colliders; here they only say whether the object can be hit (clicked).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
	}
}
