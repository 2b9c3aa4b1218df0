using UnityEngine;

/// <summary>Sits beside an animator and hands its IK pass on to a script elsewhere in the entity.</summary>
public class OnAnimatorIKForwardCall : MonoBehaviour
{
	public IOnAnimatorIKCallback Callback;

	private void OnAnimatorIK(int layerIndex)
	{
		if (Callback != null)
		{
			Callback.OnAnimatorIK(layerIndex);
		}
	}
}
