/*
 * Gives an object one motion state per camera. When a camera that sees the object's layer calls
 * CalculateMotion, a rigid or skinned state is created and the object registers itself with that
 * camera. Step and draw commands from a camera are forwarded to the state stored for it. Update
 * initializes all states again whenever the object has been disabled since the last
 * initialization.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AmplifyMotion;

[AddComponentMenu( "" )]
public class AmplifyMotionObjectBase : MonoBehaviour
{
	internal static bool DefaultIs3DCamera = true;

	[SerializeField]
	private bool m_is3DCamera = DefaultIs3DCamera;

	private ObjectMotionType m_motionType;
	private Dictionary<Camera,MotionState> m_motionStates = new Dictionary<Camera,MotionState>();

	/// <summary>
	/// Set true once Initialize has run and back to false by OnDisable, so the next Update with an
	/// effect present initializes all states again.
	/// </summary>
	private bool m_wasDisabled;
	private bool m_wasKinematic;
	private int m_lastFrame;

	internal bool WasKinematic { get { return m_wasKinematic; } }
	internal int LastFrame { get { return m_lastFrame; } }
	
	internal void CalculateMotion( AmplifyMotionCamera owner )
	{
		Camera cam = owner.GetComponent<Camera>();
		var layerBit = 1<<this.gameObject.layer;
		if( ( cam.cullingMask & layerBit ) != 0 )
		{		
			if( !m_motionStates.ContainsKey( cam ) )
			{
				MotionState newState = null;
				switch( m_motionType )
				{
					case ObjectMotionType.Skinned: { newState = new SkinnedMotionState( owner, this ); } break;
					case ObjectMotionType.Rigid: { newState = new RigidMotionState( owner, this ); } break;
					default: throw new Exception( "[AmplifyMotion] Invalid object type." );
				}

				// A rigid object whose rigidbody has no interpolation is flagged so its camera
				// steps it in FixedUpdate instead of once per rendered frame.
				m_wasKinematic = false;
				if( m_motionType == ObjectMotionType.Rigid )
				{
					Rigidbody rigidBody = GetComponent<Rigidbody>();
					if( rigidBody != null && rigidBody.interpolation == RigidbodyInterpolation.None )
						m_wasKinematic = true;
				}

				//register new object
				owner.RegisterObject( this );
				m_motionStates.Add( cam, newState );
			}
		}
	}

	internal void RemoveCameraState( AmplifyMotionCamera owner )
	{
		MotionState state;
		Camera cam = owner.GetComponent<Camera>();
		if( m_motionStates.TryGetValue( cam, out state ) )
		{
			//unregister object before deleting it
			owner.UnregisterObject( this );

			// if it has already been removed by the camera just ignore it
			if( m_motionStates.TryGetValue( cam, out state ) )
				state.CleanUp();

			m_motionStates.Remove( cam );
		}
	}

	void OnDisable()
	{
		AmplifyMotionEffectBase.RemoveObject( this );
		m_wasDisabled = false;
	}

	void Initialize()
	{
		// initialize all associated mesh states
		foreach( MotionState state in m_motionStates.Values )
			state.Initialize();

		m_wasDisabled = true;
	}

	void Start()
	{
		if( AmplifyMotionEffectBase.Instance != null && !m_wasDisabled )
		{
			Initialize();
		}
	}

	void Update()
	{		
		if( AmplifyMotionEffectBase.Instance != null )
		{
			if( !m_wasDisabled )
			{
				Initialize();
			}
		}
	}

	internal void StepCommand( AmplifyMotionCamera owner, bool resetAccumTime )
	{
		MotionState state;
		if( m_motionStates.TryGetValue( owner.GetComponent<Camera>(), out state ) )
			state.StepCommand( resetAccumTime );
	}

	internal void CameraCommand( Camera cmdCamera, float scale )
	{
		MotionState state = null;
		// The state is looked up by Camera.current, not by cmdCamera, so drawing happens only
		// while that camera is rendering.
		if( m_motionStates.TryGetValue( Camera.current, out state ) )
			state.CameraCommand( cmdCamera, scale );
	}
}
