/*
 * Forwards the camera's image pass to the effect found when this component was enabled; with no
 * effect, OnRenderImage writes nothing to the destination.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("")]
public sealed class AmplifyMotionPostProcess : MonoBehaviour
{
	private AmplifyMotionEffectBase Instance;

	void OnEnable()
	{
		if( Instance == null )
			Instance = AmplifyMotionEffectBase.LastActiveInstance;
	}

	void OnRenderImage( RenderTexture source, RenderTexture destination )
	{		
		if( Instance != null )
		{
			Instance.PostProcess( source, destination );
		}
	}
}
