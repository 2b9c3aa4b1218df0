// NGUI stand-in: a panel; it keeps the alpha its fade sets.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;

	public int depth;

	/// <summary>Asks the panel to rebuild its draw calls; nothing is drawn here.</summary>
	public void SetDirty()
	{
	}
}
