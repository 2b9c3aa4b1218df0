// Engine stand-in: shaders, materials and their global/per-material values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

		public static Shader Find(string name)
		{
			// Unity returns null for a shader it cannot find, but this stub always makes a new
			// Shader with the name asked for.
			return new Shader { name = name };
		}

		public static void SetGlobalMatrix(string name, Matrix4x4 value) => globals[name] = value;
		public static void SetGlobalFloat(string name, float value) => globals[name] = value;
		public static void SetGlobalVector(string name, Vector4 value) => globals[name] = value;

		public static Matrix4x4 GetGlobalMatrix(string name) => globals.TryGetValue(name, out object v) ? (Matrix4x4)v : default(Matrix4x4);
		public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out object v) ? (float)v : 0f;
		public static Vector4 GetGlobalVector(string name) => globals.TryGetValue(name, out object v) ? (Vector4)v : default(Vector4);
	}

	public class Material : Object
	{
		private readonly Dictionary<string, string> tags = new Dictionary<string, string>();
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader?.name;
		}

		public Shader shader { get; set; }

		public Texture mainTexture { get; set; }

		/// <summary>
		/// Only tags set with SetOverrideTag are read here, and searchFallbacks is ignored; Unity
		/// also reads the shader's own tags.
		/// </summary>
		public string GetTag(string tag, bool searchFallbacks) => tags.TryGetValue(tag, out string v) ? v : "";

		public void SetOverrideTag(string tag, string val) => tags[tag] = val;

		public void SetFloat(string name, float value) => floats[name] = value;

		public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;

		/// <summary>Activates a pass for the next draw; the stand-in has every pass.</summary>
		public bool SetPass(int pass) => true;
	}

	public class Texture : Object
	{
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public class Texture2D : Texture
	{
	}

	/// <summary>A text file asset.</summary>
	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public int width { get; }
		public int height { get; }

		public static RenderTexture active { get; set; }
	}
}
