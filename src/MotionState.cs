/*
 * Base for per-camera, per-object motion data: derived classes override Initialize, StepCommand
 * and CameraCommand, and a derived Initialize marks the state ready only by calling the base one.
 */
using UnityEngine;
using System;

[Serializable]
internal abstract class MotionState
{
	public const int TotalWarmUpFrames = 100;

	/// <summary>
	/// Set by derived classes when setup fails; rigid states then skip drawing.
	/// </summary>
	protected bool m_error;
	protected bool m_initialized;
	protected AmplifyMotionCamera m_owner;
	protected AmplifyMotionObjectBase m_obj;

	public MotionState( AmplifyMotionCamera owner, AmplifyMotionObjectBase obj )
	{
		m_error = false;
		m_initialized = false;
		m_owner = owner;
		m_obj = obj;
	}

	public AmplifyMotionCamera Owner { get { return m_owner; } }


	internal virtual void Initialize()
	{
		m_initialized = true;
	}

	internal abstract void StepCommand( bool resetAccumTime );
	internal virtual void CleanUp() { }
	internal virtual void CalculateMotion() { } 

	internal virtual void CameraCommand( Camera cmdCamera, float scale ) { }
}
