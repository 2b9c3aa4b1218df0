using UnityEngine;

/// <summary>Lets the animator move the entity (root motion) for the avatar it belongs to.</summary>
public class AvatarRootMotion : MonoBehaviour
{
	private AvatarBipedController avatar;

	private Animator anim;

	public void Init(AvatarBipedController _avatar, Animator _anim)
	{
		avatar = _avatar;
		anim = _anim;
	}
}
