/*
 * Per-camera driver of the motion effect: it keeps the camera's view-projection matrices and the
 * registered motion objects, and it steps and renders those objects. Objects whose rigidbody has
 * no interpolation are stepped in FixedUpdate. All others are stepped in FinalizeMotions, at most
 * once per frame, and only when auto-step is on or the camera was marked moved. RenderVectors sets
 * depth parameters and asks each object on a visible layer to draw; in overlay mode OnPostRender
 * does this into the effect's vector texture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(Camera))]
[AddComponentMenu( "" )]
public class AmplifyMotionCamera : MonoBehaviour
{
	internal AmplifyMotionEffectBase Instance;
	internal Matrix4x4 m_prevViewProj;
	internal Matrix4x4 m_viewProj;
	internal Matrix4x4 m_invViewProj;
	bool m_cameraMoved = false;
	bool m_overlay;
	bool m_isDirect3D9;
	int m_lastFrame = 0;
	public bool AutoStep
	{
		get { return m_autoStep; }
	}
	public bool Overlay
	{
		get { return m_overlay; }
	}
	/// <summary>
	/// True until the first FinalizeMotions pass; it is passed as resetAccumTime, so that first
	/// step has no motion history.
	/// </summary>
	private bool m_simpleMotions = true;
	private bool m_autoStep = true;
	internal AmplifyMotionObjectBase[] m_motionObjects;
	internal HashSet<AmplifyMotionObjectBase> m_motionObjectsSet = new HashSet<AmplifyMotionObjectBase>();
	internal bool m_motionObjsDirty = true;

	internal void RegisterObject( AmplifyMotionObjectBase obj )
	{
		m_motionObjectsSet.Add( obj );
		m_motionObjsDirty = true;
	}

	internal void UnregisterObject( AmplifyMotionObjectBase obj )
	{
		m_motionObjectsSet.Remove( obj );
		m_motionObjsDirty = true;
	}

	void RebuildMotionObjects()
	{
		// The array is reallocated only when the count changes; element order follows the hash
		// set's enumeration.
		if( m_motionObjects == null || m_motionObjectsSet.Count != m_motionObjects.Length )
			m_motionObjects = new AmplifyMotionObjectBase[ m_motionObjectsSet.Count ];
		m_motionObjectsSet.CopyTo( m_motionObjects );
		m_motionObjsDirty = false;
	}
	
	void OnEnable()
	{
		AmplifyMotionEffectBase.AddCamera( this );
		if( Instance == null )
			Instance = AmplifyMotionEffectBase.LastActiveInstance;

		GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;

		m_isDirect3D9 = SystemInfo.graphicsDeviceVersion.StartsWith("Direct3D");
		m_cameraMoved = false;
		Initialize();
	}

	void OnDisable()
	{
		AmplifyMotionEffectBase.RemoveCamera( this );
	}

	void OnDestroy()
	{
		if( Instance != null )
			Instance.CleanUpObjects( GetComponent<Camera>() );
	}

	internal void StepCommand()
	{
		// Switches from automatic to manual stepping: the first call turns auto-step off and marks
		// the camera moved, so the next FinalizeMotions still runs once.
		if( m_autoStep )
		{
			m_autoStep = false;
			m_cameraMoved = true;
		}
	}

	internal void RestartAutoStep()
	{
		m_autoStep = true;
	}

	internal void MarkAsMoved()
	{
		m_cameraMoved = true;
	}

	internal void SetOverlay( bool value )
	{
		m_overlay = value;
	}

	void FixedUpdate()
	{
		if(Instance == null || !Instance.enabled )
			return;

		if( m_motionObjsDirty )
			RebuildMotionObjects();

		for( int i = 0; i < m_motionObjects.Length; i++ )
		{
			if( m_motionObjects[ i ].WasKinematic )
				m_motionObjects[ i ].StepCommand( this, m_simpleMotions );
		}
	}

	void Update()
	{
		if( Instance != null && Instance.enabled )
		{
			// this is needed because the depth texture may get disabled on the camera
			var camera = GetComponent<Camera>();
			if( ( camera.depthTextureMode & DepthTextureMode.Depth ) == 0 )
			{
				camera.depthTextureMode |= DepthTextureMode.Depth;
			}
		}
	}

	void Initialize()
	{
		// After the first pass, the previous view-projection is saved before being recomputed; on
		// the first pass both end up equal to the new matrix.
		if( !m_simpleMotions )
			m_prevViewProj = m_viewProj;

		Camera cam = GetComponent<Camera>();
		Matrix4x4 worldToCamera = cam.worldToCameraMatrix;
		Matrix4x4 projection = GL.GetGPUProjectionMatrix(cam.projectionMatrix, false); // this is not the same as camera.projectionMatrix ( Quoted from Unity Docs : "If you want Camera.projectionMatrix for rendering then use GL.GetGPUProjectionMatrix" )
		m_viewProj = projection * worldToCamera;

		// calculate the inverse view-projection matrices for current and prev viewport
		m_invViewProj = Matrix4x4.Inverse( m_viewProj );

		// first time around, there is no historical data...
		if( m_simpleMotions )
			m_prevViewProj = m_viewProj;
	}

	internal void FinalizeMotions()
	{
		// do not recalculate more than once per frame
		if( Time.frameCount <= m_lastFrame )
			return;

		// recalculate stuff if there was camera movement
		if( m_autoStep || m_cameraMoved )
		{
			Initialize();

			if( m_motionObjsDirty )
				RebuildMotionObjects();

			for( int i = 0; i < m_motionObjects.Length; i++ )
			{
				if( !m_motionObjects[ i ].WasKinematic )
					m_motionObjects[ i ].StepCommand( this, m_simpleMotions );
			}

			m_simpleMotions = false;
			m_cameraMoved = false;
			m_lastFrame = Time.frameCount;
		}
	}
	
	internal void RenderVectors( float motionScale )
	{
		if( Instance == null )
			return;
		float near = GetComponent<Camera>().nearClipPlane;
		float far = GetComponent<Camera>().farClipPlane;
		
		// fill a vector with necessary arguments
		Vector4 zBufferParams;
		if( m_isDirect3D9 )
		{
			// With near 1 and far 100, this branch gives x -99, y 100, z -0.99, w 1; the other
			// gives x -49.5, y 50.5, z -0.495, w 0.505. A near plane of 0 divides by zero.
			zBufferParams.x = 1f - far / near;
			zBufferParams.y = far / near;
		}
		else
		{
			zBufferParams.x = (1f - far / near) * 0.5f;
			zBufferParams.y = (1f + far / near) * 0.5f;
		}

		zBufferParams.z = zBufferParams.x / far;
		zBufferParams.w = zBufferParams.y / far;

		Shader.SetGlobalVector( "_EFLOW_ZBUFFER_PARAMS", zBufferParams );
		
		if( m_motionObjsDirty )
			RebuildMotionObjects();

		Camera objCam = GetComponent<Camera>();
		for( int i = 0; i < m_motionObjects.Length; i++ )
		{
			var layerBit = 1<<m_motionObjects[i].gameObject.layer;
			if( ( objCam.cullingMask & layerBit ) != 0 )
				m_motionObjects[ i ].CameraCommand( objCam, motionScale );
		}
	}

	void OnPostRender()
	{
		if( Instance != null && Instance.enabled )
		{
			if( m_overlay == true )
			{
				// The active target is saved and restored so later rendering is not left pointed
				// at the vector texture.
				var activeRT = RenderTexture.active;
				Graphics.SetRenderTarget( Instance.Vectors );
				RenderVectors( Instance.MotionScale );

				RenderTexture.active = activeRT;
			}
		}
	}
}
