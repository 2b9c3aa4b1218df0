using UnityEngine;

/// <summary>A thing in the world: its own, or a copy of one that another peer runs (remote).</summary>
public class Entity : MonoBehaviour
{
	public bool isEntityRemote;

	/// <summary>Plays a sound once at the entity; there is no audio here, so it goes to the log.</summary>
	public void PlayOneShot(string _sound)
	{
		Log.Out("{0} plays {1}", name, _sound);
	}
}
