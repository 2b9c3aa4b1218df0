using UnityEngine;

/// <summary>The XUi root; it holds the opacities of the background and foreground of all windows.</summary>
public class XUi : MonoBehaviour
{
	public static XUi Instance;

	public float BackgroundGlobalOpacity = 1f;

	public float ForegroundGlobalOpacity = 1f;

	protected void Awake()
	{
		Instance = this;
	}
}
