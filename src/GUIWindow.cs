using UnityEngine;

/// <summary>
/// A window that the GUIWindowManager opens and closes by its id; subclasses draw it and react to
/// being opened and closed.
/// </summary>
public class GUIWindow
{
	public readonly string id;

	public Rect windowRect;

	public bool bDrawBackground;

	public GUIWindowManager windowManager;

	public GUIWindow(string _id, Rect _rect) : this(_id, _rect, false)
	{
	}

	public GUIWindow(string _id, Rect _rect, bool _bDrawBackground)
	{
		id = _id;
		windowRect = _rect;
		bDrawBackground = _bDrawBackground;
	}

	public GUIWindow(string _id, int _w, int _h, bool _bDrawBackground) : this(_id, new Rect(0f, 0f, _w, _h), _bDrawBackground)
	{
	}

	public virtual void OnOpen()
	{
	}

	public virtual void OnClose()
	{
	}

	public virtual void OnGUI(bool _inputActive)
	{
	}

	public virtual void Update()
	{
	}

	/// <summary>A laid-out button with the caption; true in the frame it is pressed.</summary>
	public bool GUILayoutButton(string _text)
	{
		return GUILayout.Button(_text);
	}
}
