/*
 * Holds a public ContentHeight value; Awake does nothing.
 */
using UnityEngine;

public class NGuiGridPanelClipping : MonoBehaviour
{
	public float ContentHeight;

	protected void Awake()
	{
	}
}
