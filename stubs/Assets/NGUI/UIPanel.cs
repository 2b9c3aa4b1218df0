// NGUI stand-in: a panel, whose alpha fades every widget under it.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}
