using UnityEngine;

/// <summary>A thing in the world: its own, or a copy of one that another peer runs (remote).</summary>
public class Entity : MonoBehaviour
{
	public bool isEntityRemote;

	/// <summary>The entity's rotation in degrees (yaw is y).</summary>
	public Vector3 rotation;

	public void SetRotation(Vector3 _rot)
	{
		rotation = _rot;
		transform.rotation = Quaternion.Euler(_rot);
	}

	/// <summary>Unloads the entity: it is removed from the scene at the end of the frame.</summary>
	public void MarkToUnload()
	{
		Destroy(gameObject);
	}

	/// <summary>Plays a sound once at the entity; there is no audio here, so it goes to the log.</summary>
	public void PlayOneShot(string _sound)
	{
		Log.Out("{0} plays {1}", name, _sound);
	}
}
