// Engine stand-in: immediate drawing, GL matrices and the graphics device; draws are recorded for the current frame, not drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Graphics
	{
		/// <summary>This frame's DrawMeshNow calls, in order.</summary>
		public static readonly List<(Mesh mesh, Matrix4x4 matrix, int subMesh)> DrawCalls = new List<(Mesh, Matrix4x4, int)>();

		/// <summary>This frame's Blit calls, in order.</summary>
		public static readonly List<(Texture source, RenderTexture dest)> Blits = new List<(Texture, RenderTexture)>();

		public static void SetRenderTarget(RenderTexture rt) => RenderTexture.active = rt;

		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix, int materialIndex) => DrawCalls.Add((mesh, matrix, materialIndex));

		public static void Blit(Texture source, RenderTexture dest) => Blits.Add((source, dest));
	}

	public static class GL
	{
		/// <summary>The device's projection; the stand-in's device keeps the engine's clip space.</summary>
		public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) => proj;
	}

	public static class SystemInfo
	{
		public static string graphicsDeviceVersion => "OpenGL 4.5 (engine stand-in)";
	}
}
