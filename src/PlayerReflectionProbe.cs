using UnityEngine;

/// <summary>The reflection probe that follows the player; quality 0 turns it off.</summary>
public class PlayerReflectionProbe : MonoBehaviour
{
	private static int quality;

	private static bool bShadows;

	public static void SetReflectionSettings(int _quality, bool _bShadows)
	{
		quality = _quality;
		bShadows = _bShadows;
	}
}
