using UnityEngine;

/// <summary>Gore placed where a limb was lost; restoreState is set when it is placed again for a loaded entity.</summary>
public class GorePrefab : MonoBehaviour
{
	public bool restoreState;
}
