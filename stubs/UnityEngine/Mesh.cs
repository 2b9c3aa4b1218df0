// Engine stand-in: meshes and the components that hold and draw them (drawing only records what it was given).
namespace UnityEngine
{
	public class Mesh : Object
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }

		public Mesh sharedMesh { get => mesh; set => mesh = value; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;

		public Material[] sharedMaterials { get; set; } = new Material[0];

		public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }

		/// <summary>Seen by some camera in the last render (set by the render step).</summary>
		public bool isVisible { get; internal set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}
}
