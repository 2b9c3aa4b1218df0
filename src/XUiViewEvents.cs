using UnityEngine;

/// <summary>Hands the NGUI messages that reach a view's object (click, hover, wheel) to its controller's events.</summary>
public class XUiViewEvents : MonoBehaviour
{
	public XUiView View;

	protected void OnClick()
	{
		View.Controller.Pressed();
	}

	protected void OnHover(bool _isOver)
	{
		View.Controller.Hovered(_isOver);
	}

	protected void OnScroll(float _delta)
	{
		View.Controller.Scrolled(_delta);
	}
}
