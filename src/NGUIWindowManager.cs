using UnityEngine;

/// <summary>
/// Holds the scene's NGUI windows as its children, named by EnumNGUIWindow. Open shows a window and
/// sends it OnOpen; Close sends OnClose and hides it.
/// </summary>
public class NGUIWindowManager : SingletonMonoBehaviour<NGUIWindowManager>
{
	public Transform GetWindow(EnumNGUIWindow _window)
	{
		return transform.Find(_window.ToString());
	}

	public Transform Open(EnumNGUIWindow _window)
	{
		Transform t = GetWindow(_window);
		t.gameObject.SetActive(true);
		t.gameObject.SendMessage("OnOpen", SendMessageOptions.DontRequireReceiver);
		return t;
	}

	public void Close(EnumNGUIWindow _window)
	{
		Transform t = GetWindow(_window);
		t.gameObject.SendMessage("OnClose", SendMessageOptions.DontRequireReceiver);
		t.gameObject.SetActive(false);
	}
}
