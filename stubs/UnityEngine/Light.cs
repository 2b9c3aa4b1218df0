// Engine stand-in: a light; it only keeps its intensity (nothing is drawn).
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}
}
