// NGUI stand-in: a grid lays its active children out in a column, one cell apart.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 30f;

	public int maxPerLine;

	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
			{
				child.localPosition = new Vector3(0f, -cellHeight * i++, 0f);
			}
		}
	}
}
