using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds the scene, then reads one command a line from
/// standard input, each what the engine would deliver or show, until the input ends.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Console.OutputEncoding = Encoding.UTF8;
		Scene.Build();
		EngineLoop.Frame();
		string line;
		while ((line = Console.ReadLine()) != null && !EngineLoop.QuitRequested)
		{
			Run(line.Trim());
		}
	}

	public static void Run(string line)
	{
		string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#"))
		{
			return;
		}
		GameObject target = w.Length > 1 ? Scene.Find(w[1]) : null;
		switch (w[0])
		{
			case "frames":
				EngineLoop.Frames(w.Length > 1 ? int.Parse(w[1], CultureInfo.InvariantCulture) : 1);
				return;
			case "show":
				Show(w.Length > 1 ? target : null, w.Length > 1 ? w[1] : null);
				return;
		}
		if (target == null)
		{
			Console.WriteLine(w.Length > 1 ? "no object " + w[1] : "unknown command " + w[0]);
			return;
		}
		switch (w[0])
		{
			case "click":
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				break;
			case "move":
				string[] v = w[2].Split(' ');
				target.transform.position += new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), float.Parse(v[2], CultureInfo.InvariantCulture));
				break;
			default:
				Console.WriteLine("unknown command " + w[0]);
				return;
		}
		EngineLoop.Frame();
	}

	/// <summary>Prints the screen under PATH (the whole scene without one): each object, its state and what it shows.</summary>
	private static void Show(GameObject target, string path)
	{
		if (path != null && target == null)
		{
			Console.WriteLine("no object " + path);
			return;
		}
		foreach (Transform root in target == null ? UnityEngine.Object.FindRoots() : new[] { target.transform })
		{
			Show(root, 0);
		}
	}

	private static void Show(Transform t, int depth)
	{
		StringBuilder sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
		if (!t.gameObject.activeSelf)
		{
			sb.Append(" (inactive)");
		}
		foreach (Component c in t.gameObject.GetComponents<Component>())
		{
			string s = Describe(c);
			if (s != null)
			{
				sb.Append("  ").Append(s);
			}
		}
		Console.WriteLine(sb);
		foreach (Transform child in t)
		{
			Show(child, depth + 1);
		}
	}

	private static string Describe(Component c)
	{
		switch (c)
		{
			case NGuiFuelGauge g:
				return "needle " + g.transform.localEulerAngles.z.ToString("0.#", CultureInfo.InvariantCulture) + "°";
			case AmplifyMotionEffect e:
				return "[motion effect, quality " + e.QualityLevel + "]";
			case AmplifyMotionCamera mc:
				return "[motion camera: " + string.Join(", ", mc.m_motionObjectsSet) + "]";
			case AmplifyMotionObject o:
				return Graphics.DrawCalls.Exists(d => d.mesh == o.GetComponent<MeshFilter>().mesh) ? "moved (vectors drawn)" : "still";
			case Transform _:
				return null;
			default:
				return "[" + c.GetType().Name + "]";
		}
	}
}
