// Engine stand-in: a physics body; only its interpolation setting is read.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public RigidbodyInterpolation interpolation { get; set; }
	}

	public enum RigidbodyInterpolation
	{
		None,
		Interpolate,
		Extrapolate
	}
}
