// NGUI stand-in: a panel; it keeps the alpha its fade sets.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}
