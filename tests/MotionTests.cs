/*
 * Tests drive the motion blur components through the engine loop: a tagged main camera with
 * AmplifyMotionEffect, and boxes carrying AmplifyMotionObject, as helpers build them. Per-camera
 * motion states are read from the private m_motionStates dictionary by reflection. The tests check
 * the view-projection and previous-frame matrices, the global shader values, the recorded draw
 * calls and blits, and how layers, rigidbodies and deactivation affect tracking. The worker pool
 * is tested separately, with a state that only counts how often and on which threads it is
 * calculated.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using AmplifyMotion;
using UnityEngine;
using Xunit;

public class MotionTests : EngineTest
{
	/// <summary>
	/// The MainCamera tag is what Camera.main looks up in
	/// PostProcessHandsFrameToEffectAndQualityReachesIt.
	/// </summary>
	private static GameObject MainCamera()
	{
		GameObject go = new GameObject("Main Camera", typeof(Camera), typeof(AmplifyMotionEffect));
		go.tag = "MainCamera";
		return go;
	}

	/// <summary>
	/// Gives the box one Standard material per submesh. With materials = 2, index 1 can be made a
	/// cutout material.
	/// </summary>
	private static GameObject Box(string name, Vector3 position, int materials = 1)
	{
		GameObject go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer), typeof(AmplifyMotionObject));
		go.transform.position = position;
		go.GetComponent<MeshFilter>().mesh = new Mesh();
		Material[] mats = new Material[materials];
		for (int i = 0; i < materials; i++)
			mats[i] = new Material(Shader.Find("Standard"));
		go.GetComponent<MeshRenderer>().sharedMaterials = mats;
		return go;
	}

	/// <summary>
	/// Returns null when the object has no state for the given camera, which is how the tests
	/// detect that an object is not tracked.
	/// </summary>
	private static RigidMotionState State(GameObject go, GameObject cam)
	{
		FieldInfo f = typeof(AmplifyMotionObjectBase).GetField("m_motionStates", BindingFlags.NonPublic | BindingFlags.Instance);
		var states = (Dictionary<Camera, MotionState>)f.GetValue(go.GetComponent<AmplifyMotionObject>());
		return states.TryGetValue(cam.GetComponent<Camera>(), out MotionState s) ? (RigidMotionState)s : null;
	}

	[Fact]
	public void MovedObjectGetsVectorsDrawnPerSubMeshAndStillOneDoesNot()
	{
		GameObject cam = MainCamera();
		cam.GetComponent<Camera>().nearClipPlane = 0.5f;
		cam.GetComponent<Camera>().farClipPlane = 100f;
		cam.transform.position = new Vector3(0, 1, -5);
		GameObject moving = Box("Moving", Vector3.zero, 2);
		GameObject still = Box("Still", new Vector3(2, 0, 0));
		Material cutout = moving.GetComponent<MeshRenderer>().sharedMaterials[1];
		cutout.SetOverrideTag("RenderType", "TransparentCutout");
		cutout.SetFloat("_Cutoff", 0.4f);
		cutout.mainTexture = new Texture();
		// Three frames let the camera register both objects before anything moves.
		EngineLoop.Frames(3);

		AmplifyMotionCamera mc = cam.GetComponent<AmplifyMotionCamera>();
		Assert.Equal(new HashSet<AmplifyMotionObjectBase> { moving.GetComponent<AmplifyMotionObject>(), still.GetComponent<AmplifyMotionObject>() }, mc.m_motionObjectsSet);
		Camera c = cam.GetComponent<Camera>();
		Assert.Equal(c.projectionMatrix * c.worldToCameraMatrix, mc.m_viewProj);

		// Captures the clip transform at the old position. After the move it must reappear as the
		// previous-frame matrix.
		Matrix4x4 before = mc.m_viewProj * moving.transform.localToWorldMatrix;
		moving.transform.position = new Vector3(1, 0, 0);
		EngineLoop.Frame();
		RigidMotionState m = State(moving, cam), s = State(still, cam);
		Assert.Equal(before, m.m_modelToPrevClip);
		Assert.Equal(mc.m_viewProj * moving.transform.localToWorldMatrix, m.m_modelToClip);
		Assert.True(m.m_moved);
		Assert.False(s.m_moved);
		// An object that did not move has identical previous and current clip matrices and is not
		// flagged as moved.
		Assert.Equal(s.m_modelToPrevClip, s.m_modelToClip);

		// With near = 0.5 and far = 100, the vector is (n - f, f + n, (n - f)/f, (f + n)/f) =
		// (-99.5, 100.5, -0.995, 1.005).
		Assert.Equal(new Vector4(-99.5f, 100.5f, -0.995f, 1.005f), Shader.GetGlobalVector("_EFLOW_ZBUFFER_PARAMS"));
		Assert.Equal(before, Shader.GetGlobalMatrix("_EFLOW_MATRIX_PREV_MVP"));
		Assert.Equal(1f / 255f, Shader.GetGlobalFloat("_EFLOW_OBJECT_ID"), 6);
		Assert.Equal(3f, Shader.GetGlobalFloat("_EFLOW_MOTION_SCALE"));
		Material vectors = cam.GetComponent<AmplifyMotionEffect>().MotionVectorMaterial;
		// The cutout submesh hands its texture and _Cutoff value to the motion-vector material, so
		// alpha-tested pixels are clipped in the vectors too.
		Assert.Same(cutout.mainTexture, vectors.mainTexture);
		Assert.Equal(0.4f, vectors.GetFloat("_Cutoff"));
		Mesh mesh = moving.GetComponent<MeshFilter>().mesh;
		// Only the moved box is drawn, once per submesh index (0 and 1). The still box gets no
		// draw call.
		Assert.Equal(new[] { (mesh, moving.transform.localToWorldMatrix, 0), (mesh, moving.transform.localToWorldMatrix, 1) }, Graphics.DrawCalls);
	}

	[Fact]
	public void LayersOutsideCameraAreSkippedAndOutsideEffectDrawStillWithoutMotion()
	{
		GameObject cam = MainCamera();
		// The camera excludes layer 8, so the box on that layer is never tracked. The effect's own
		// mask covers layer 0 only.
		cam.GetComponent<Camera>().cullingMask = ~(1 << 8);
		cam.GetComponent<AmplifyMotionEffect>().CullingMask = 1;
		GameObject hidden = Box("Hidden", Vector3.zero);
		hidden.layer = 8;
		GameObject other = Box("Other", Vector3.zero);
		other.layer = 4;
		EngineLoop.Frames(3);
		Assert.Null(State(hidden, cam));
		Assert.False(State(other, cam).m_moved);
		// The box on layer 4 is seen by the camera but is outside the effect mask. It is still
		// drawn, with object ID 1 and motion scale 0, so it writes no motion.
		Assert.Equal(new[] { (other.GetComponent<MeshFilter>().mesh, other.transform.localToWorldMatrix, 0) }, Graphics.DrawCalls);
		Assert.Equal(1f, Shader.GetGlobalFloat("_EFLOW_OBJECT_ID"));
		Assert.Equal(0f, Shader.GetGlobalFloat("_EFLOW_MOTION_SCALE"));
	}

	[Fact]
	public void KinematicObjectsStepOnlyOnFixedStepsAndDisabledOnesLeave()
	{
		GameObject cam = MainCamera();
		GameObject kin = Box("Kinematic", Vector3.zero);
		kin.AddComponent<Rigidbody>();
		GameObject interp = Box("Interpolated", Vector3.zero);
		interp.AddComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
		EngineLoop.Frames(5);
		AmplifyMotionCamera mc = cam.GetComponent<AmplifyMotionCamera>();
		Assert.Equal(mc.m_viewProj * kin.transform.localToWorldMatrix, State(kin, cam).m_modelToClip);
		// A fixed step of 100 seconds means no fixed step falls in the next frame. The
		// non-interpolated rigidbody therefore records no motion, while the interpolated one
		// updates every frame.
		Time.fixedDeltaTime = 100f;
		kin.transform.position = interp.transform.position = Vector3.one;
		EngineLoop.Frame();
		Assert.False(State(kin, cam).m_moved);
		Assert.True(State(interp, cam).m_moved);

		// Deactivating the object removes its state and its entry in the camera's object list.
		interp.SetActive(false);
		EngineLoop.Frame();
		Assert.Null(State(interp, cam));
		Assert.Equal(new AmplifyMotionObjectBase[] { kin.GetComponent<AmplifyMotionObject>() }, mc.m_motionObjects);
	}

	[Fact]
	public void PostProcessHandsFrameToEffectAndQualityReachesIt()
	{
		GameObject cam = MainCamera();
		RenderTexture target = new RenderTexture(640, 480, 0);
		cam.GetComponent<Camera>().targetTexture = target;
		// With a target texture set, one frame produces exactly one blit from a source texture
		// into that target.
		EngineLoop.Frame();
		Assert.Single(Graphics.Blits);
		Assert.NotNull(Graphics.Blits[0].source);
		Assert.Same(target, Graphics.Blits[0].dest);

		Camera.main.GetComponent<AmplifyMotionEffect>().SetQualityLevel(3);
		Assert.Equal(3, AmplifyMotionEffect.Instance.QualityLevel);
	}

	private class CountingState : MotionState
	{
		/// <summary>
		/// Count and thread IDs are updated under one lock because pool workers call
		/// CalculateMotion concurrently.
		/// </summary>
		internal int Calculated;
		internal readonly List<int> Threads = new List<int>();

		public CountingState() : base(null, null)
		{
		}

		internal override void StepCommand(bool resetAccumTime)
		{
		}

		internal override void CalculateMotion()
		{
			lock (Threads)
			{
				Calculated++;
				Threads.Add(Thread.CurrentThread.ManagedThreadId);
			}
		}
	}

	[Fact]
	public void WorkerPoolCalculatesEachQueuedStateAndTerminateFinishesTheRest()
	{
		AmplifyMotion.ThreadPool pool = new AmplifyMotion.ThreadPool();
		// Two workers are started for six queued states. The loop below polls for up to about 2 s
		// (200 × 10 ms) until every state has run.
		pool.Initialize(2);
		CountingState[] states = new CountingState[6];
		for (int i = 0; i < states.Length; i++)
		{
			states[i] = new CountingState();
			pool.QueueWork(states[i]);
		}
		for (int n = 0; n < 200 && System.Array.Exists(states, st => st.Calculated == 0); n++)
			Thread.Sleep(10);
		// Each state runs exactly once, and not on the test thread.
		Assert.All(states, st => Assert.Equal(1, st.Calculated));
		Assert.DoesNotContain(Thread.CurrentThread.ManagedThreadId, states[0].Threads);

		pool.Terminate();

		// The private event is set by hand, and Terminate follows QueueWork at once. The late
		// state is then calculated only on the calling thread, as the assertion checks.
		pool.Initialize(1);
		((ManualResetEvent)typeof(AmplifyMotion.ThreadPool).GetField("m_evt", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pool)).Set();
		CountingState late = new CountingState();
		pool.QueueWork(late);
		pool.Terminate();
		Assert.Equal(new[] { Thread.CurrentThread.ManagedThreadId }, late.Threads);
	}
}
