// NGUI stand-in: NGUITools' sound helper; there is no audio, so the clip goes to the log.
using UnityEngine;

public static class NGUITools
{
	public static void PlaySound(AudioClip clip)
	{
		Debug.Log("PlaySound " + clip.name);
	}
}
