// Engine stand-in: the immediate-mode GUI; each frame's controls are recorded, and a control whose caption the host presses answers it in the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		/// <summary>One control drawn this frame: its window (null outside one), kind, caption, toggle state, place (null when laid out) and colour.</summary>
		public class Control
		{
			public string Window;
			public string Kind;
			public string Text;
			public bool On;
			public Rect? Position;
			public Color Color;
		}

		/// <summary>The controls drawn in the last frame, in drawing order.</summary>
		public static readonly List<Control> Controls = new List<Control>();

		/// <summary>The caption of the button (or toggle) the host presses; cleared once a control answers it.</summary>
		public static string Pressed;

		private static string window;

		public static GUISkin skin { get; set; } = new GUISkin();

		public static Color color = Color.white;

		/// <summary>Starts a frame's record; the engine calls it before the OnGUI pass.</summary>
		public static void BeginFrame()
		{
			Controls.Clear();
			window = null;
		}

		internal static bool Record(string kind, string text, bool on, Rect? position)
		{
			Controls.Add(new Control { Window = window, Kind = kind, Text = text, On = on, Position = position, Color = color });
			if (kind != "label" && Pressed != null && Pressed == text.Trim())
			{
				Pressed = null;
				return true;
			}
			return false;
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			window = text;
			func(id);
			window = null;
			return clientRect;
		}

		public static bool Button(Rect position, string text) => Record("button", text, false, position);

		public static bool Toggle(Rect position, bool value, string text) => Record("toggle", text, value, position) ? !value : value;

		public static void Label(Rect position, string text) => Record("label", text, false, position);
	}

	public static class GUILayout
	{
		public static void Space(float pixels)
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;

		public static void EndScrollView()
		{
		}

		public static void Label(string text, params GUILayoutOption[] options) => GUI.Record("label", text, false, null);

		public static bool Button(string text, params GUILayoutOption[] options) => GUI.Record("button", text, false, null);

		public static GUILayoutOption Width(float width) => new GUILayoutOption();

		public static GUILayoutOption Height(float height) => new GUILayoutOption();

		public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();
	}

	/// <summary>A layout hint (size, stretch); nothing is laid out here.</summary>
	public sealed class GUILayoutOption
	{
	}

	public class GUIStyle
	{
		public bool wordWrap;

		public int fontSize;
	}

	public class GUISkin : Object
	{
		public GUIStyle textArea = new GUIStyle();
	}
}
