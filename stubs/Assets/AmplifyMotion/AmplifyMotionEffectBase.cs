// Amplify Motion stand-in: the effect's base on a camera; it registers objects, steps and renders the vectors; the blur itself is not rebuilt.
using System.Collections.Generic;
using UnityEngine;

public class AmplifyMotionEffectBase : MonoBehaviour
{
	private static readonly List<AmplifyMotionEffectBase> s_instances = new List<AmplifyMotionEffectBase>();
	private static readonly List<AmplifyMotionCamera> s_cameras = new List<AmplifyMotionCamera>();

	/// <summary>Layers whose moving objects blur; others write id 255 and no motion.</summary>
	public int CullingMask = -1;
	public float MotionScale = 3f;
	public int QualityLevel = 2;

	private readonly Dictionary<GameObject, int> m_objectIds = new Dictionary<GameObject, int>();

	public static AmplifyMotionEffectBase FirstInstance => s_instances.Count > 0 ? s_instances[0] : null;
	public static AmplifyMotionEffectBase Instance => FirstInstance;
	public static AmplifyMotionEffectBase LastActiveInstance { get; private set; }

	public RenderTexture Vectors { get; private set; }
	public Material MotionVectorMaterial { get; private set; }

	void OnEnable()
	{
		s_instances.Add(this);
		LastActiveInstance = this;
		Vectors = Vectors ?? new RenderTexture(1920, 1080, 24);
		MotionVectorMaterial = MotionVectorMaterial ?? new Material(Shader.Find("Hidden/Amplify Motion/MotionVectors"));
		if (GetComponent<AmplifyMotionCamera>() == null)
			gameObject.AddComponent<AmplifyMotionCamera>();
		if (GetComponent<AmplifyMotionPostProcess>() == null)
			gameObject.AddComponent<AmplifyMotionPostProcess>();
	}

	void OnDisable()
	{
		s_instances.Remove(this);
		if (LastActiveInstance == this)
			LastActiveInstance = FirstInstance;
	}

	internal static void AddCamera(AmplifyMotionCamera cam)
	{
		if (!s_cameras.Contains(cam))
			s_cameras.Add(cam);
	}

	internal static void RemoveCamera(AmplifyMotionCamera cam)
	{
		s_cameras.Remove(cam);
	}

	internal static void RemoveObject(AmplifyMotionObjectBase obj)
	{
		foreach (AmplifyMotionCamera cam in s_cameras.ToArray())
			obj.RemoveCameraState(cam);
	}

	internal void CleanUpObjects(Camera cam)
	{
		AmplifyMotionCamera owner = cam == null ? null : cam.GetComponent<AmplifyMotionCamera>();
		if (owner != null)
			foreach (AmplifyMotionObjectBase obj in FindObjectsOfType<AmplifyMotionObjectBase>())
				obj.RemoveCameraState(owner);
	}

	internal int GetObjectId(GameObject go)
	{
		if (!m_objectIds.TryGetValue(go, out int id))
			m_objectIds[go] = id = m_objectIds.Count % 254 + 1;
		return id;
	}

	/// <summary>Registers the enabled motion objects with this camera, then steps the motions once for the frame.</summary>
	void OnPreCull()
	{
		AmplifyMotionCamera owner = GetComponent<AmplifyMotionCamera>();
		foreach (AmplifyMotionObjectBase obj in FindObjectsOfType<AmplifyMotionObjectBase>())
			if (obj.isActiveAndEnabled)
				obj.CalculateMotion(owner);
		owner.FinalizeMotions();
	}

	/// <summary>Renders the motion vectors into Vectors; the camera itself does this in overlay mode.</summary>
	void OnPostRender()
	{
		AmplifyMotionCamera owner = GetComponent<AmplifyMotionCamera>();
		if (!owner.Overlay)
		{
			RenderTexture activeRT = RenderTexture.active;
			Graphics.SetRenderTarget(Vectors);
			owner.RenderVectors(MotionScale);
			RenderTexture.active = activeRT;
		}
	}

	public void PostProcess(RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination);
	}

	public void SetQualityLevel(int quality)
	{
		QualityLevel = quality;
	}
}
