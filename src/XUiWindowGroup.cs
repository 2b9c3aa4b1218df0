using UnityEngine;

/// <summary>
/// A named group of XUi windows, opened and closed as one window by the GUIWindowManager: opening
/// shows its windows and tells its controllers, closing tells them and hides the windows; while
/// open its controllers are updated each frame.
/// </summary>
public class XUiWindowGroup : GUIWindow
{
	public XUiController Controller;

	public bool isShowing;

	public XUiWindowGroup(string _name) : base(_name, new Rect())
	{
	}

	public XUiController GetChildByType<T>() where T : XUiController
	{
		return Controller.GetChildByType<T>();
	}

	public override void OnOpen()
	{
		isShowing = true;
		setWindowsActive(true);
		Controller.OnOpen();
	}

	public override void OnClose()
	{
		isShowing = false;
		Controller.OnClose();
		setWindowsActive(false);
	}

	public override void Update()
	{
		Controller.Update(Time.deltaTime);
	}

	/// <summary>Shows or hides the windows' objects, so that closed windows cannot be reached.</summary>
	public void setWindowsActive(bool _active)
	{
		foreach (XUiController window in Controller.children)
		{
			window.ViewComponent.uiTransform.gameObject.SetActive(_active);
		}
	}
}
