using UnityEngine;

/// <summary>The camera's tone-mapping effect; the options pick one of its effects by index.</summary>
public class ColorCorrection_Favale : MonoBehaviour
{
	private static readonly string[] effectNames = { "Off", "Filmic", "Photographic", "Reinhard" };

	public static string GetEffectName(int _idx)
	{
		return effectNames[_idx];
	}

	public static int GetNumEffects()
	{
		return effectNames.Length;
	}
}
