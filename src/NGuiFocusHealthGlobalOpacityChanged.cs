/*
 * Keeps the alpha of the child sprites "sprPerc" and "BG" in step with
 * XUi.Instance.BackgroundGlobalOpacity. Awake finds both sprites once, and each Update rewrites
 * their alpha only when the global value changes.
 */
using UnityEngine;

public class NGuiFocusHealthGlobalOpacityChanged : MonoBehaviour
{
	private Transform myTransform;

	private UISprite sprBG;

	private UISprite sprWidget;

	/// <summary>
	/// Starting at -1 makes the first Update apply the opacity, unless that opacity is exactly -1.
	/// </summary>
	private float currentValue = -1f;

	protected void Awake()
	{
		this.myTransform = base.gameObject.transform;
		this.sprWidget = this.myTransform.FindChild("sprPerc").GetComponent<UISprite>();
		this.sprBG = this.myTransform.FindChild("BG").GetComponent<UISprite>();
	}

	protected void Update()
	{
		if (this.currentValue != XUi.Instance.BackgroundGlobalOpacity)
		{
			float a = currentValue = XUi.Instance.BackgroundGlobalOpacity;
			Color color = this.sprWidget.color;
			this.sprWidget.color = new Color(color.r, color.g, color.b, a);
			color = this.sprBG.color;
			this.sprBG.color = new Color(color.r, color.g, color.b, a);
		}
	}
}
