using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene stand-in: engine scenes and prefabs are not written, so the root objects the game
/// expects and each window's object tree are built here from one table of child paths and the
/// components they carry.
/// </summary>
public static class Scene
{
	public static readonly (string path, Type[] components)[] Table =
	{
		("Main Camera", new[] { typeof(Camera), typeof(AmplifyMotionEffect) }),
		("World/Box", new[] { typeof(MeshFilter), typeof(MeshRenderer), typeof(AmplifyMotionObject) }),
		("World/Crate", new[] { typeof(MeshFilter), typeof(MeshRenderer), typeof(AmplifyMotionObject) }),
		("FX/TemporaryObject", new[] { typeof(TemporaryObject) }),
		("HUD/FuelGauge", new[] { typeof(NGuiFuelGauge) }),
		("HUD/RotatingText", new[] { typeof(RotatingText) }),
		("HUD/GridPanel", new[] { typeof(NGuiGridPanelClipping) }),
		("Windows/OptionsNetwork", new[] { typeof(NGuiWdwOptionsNetwork) }),
	};

	/// <summary>Builds the scene; a table row's object is made with its parents, then gets its components.</summary>
	public static void Build()
	{
		foreach ((string path, Type[] components) in Table)
		{
			GameObject go = Make(path);
			foreach (Type t in components)
			{
				go.AddComponent(t);
			}
		}
		Find("Main Camera").tag = "MainCamera";
		foreach (MeshFilter f in UnityEngine.Object.FindObjectsOfType<MeshFilter>())
		{
			f.mesh = new Mesh { name = f.name };
			f.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Standard")) };
		}
	}

	/// <summary>Finds the object at PATH, inactive ones too, making it and its parents if missing.</summary>
	public static GameObject Make(string path)
	{
		string[] parts = path.Split('/');
		Transform t = null;
		foreach (string part in parts)
		{
			Transform next = t == null ? Root(part) : t.Find(part);
			if (next == null)
			{
				next = new GameObject(part).transform;
				next.SetParent(t, false);
			}
			t = next;
		}
		return t.gameObject;
	}

	/// <summary>Finds the object at PATH, inactive ones too, or null.</summary>
	public static GameObject Find(string path)
	{
		string[] parts = path.Split(new[] { '/' }, 2);
		Transform root = Root(parts[0]);
		Transform t = root == null || parts.Length == 1 ? root : root.Find(parts[1]);
		return t == null ? null : t.gameObject;
	}

	private static Transform Root(string name)
	{
		foreach (Transform t in UnityEngine.Object.FindRoots())
		{
			if (t.name == name)
			{
				return t;
			}
		}
		return null;
	}
}
