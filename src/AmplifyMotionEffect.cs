/*
 * Typed wrapper whose static accessors cast the base class's shared instances to this class; a
 * non-null base instance of another type makes the cast throw.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("Image Effects/Amplify Motion")]
public class AmplifyMotionEffect : AmplifyMotionEffectBase
{
	public new static AmplifyMotionEffect FirstInstance
	{ 
		get{  return (AmplifyMotionEffect)AmplifyMotionEffectBase.FirstInstance; }
	}

	public new static AmplifyMotionEffect Instance
	{
		get{  return (AmplifyMotionEffect)AmplifyMotionEffectBase.Instance; }
	}
}
