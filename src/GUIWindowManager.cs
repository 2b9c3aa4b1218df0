using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the game's windows by id and which of them are open; opening and closing tells the window,
/// and each frame the open windows are updated and drawn.
/// </summary>
public class GUIWindowManager : MonoBehaviour
{
	private readonly Dictionary<string, GUIWindow> windows = new Dictionary<string, GUIWindow>();

	private readonly List<GUIWindow> openWindows = new List<GUIWindow>();

	/// <summary>While set, the open windows get no input (a window is waiting for a key of its own).</summary>
	public bool IsInputLocked { get; set; }

	public void Add(GUIWindow _window)
	{
		windows[_window.id] = _window;
		_window.windowManager = this;
	}

	public GUIWindow GetWindow(string _id)
	{
		windows.TryGetValue(_id, out GUIWindow window);
		return window;
	}

	public bool IsWindowOpen(string _id)
	{
		return openWindows.Exists(w => w.id == _id);
	}

	public void Open(string _id, bool _bModal, bool _bIsNotEscClosable)
	{
		GUIWindow window = GetWindow(_id);
		if (window == null)
		{
			Log.Warning("GUIWindowManager: no window " + _id);
			return;
		}
		Open(window, _bModal, _bIsNotEscClosable);
	}

	public void Open(GUIWindow _window, bool _bModal, bool _bIsNotEscClosable)
	{
		if (!openWindows.Contains(_window))
		{
			openWindows.Add(_window);
			_window.OnOpen();
		}
	}

	public void Close(string _id)
	{
		GUIWindow window = GetWindow(_id);
		if (window != null)
		{
			Close(window);
		}
	}

	public void Close(GUIWindow _window)
	{
		if (openWindows.Remove(_window))
		{
			_window.OnClose();
		}
	}

	/// <summary>Closes every open window but _exceptThis.</summary>
	public void CloseAllOpenWindows(GUIWindow _exceptThis)
	{
		foreach (GUIWindow window in openWindows.ToArray())
		{
			if (window != _exceptThis)
			{
				Close(window);
			}
		}
	}

	/// <summary>Opens the bag and the toolbelt beside a window that fills them.</summary>
	public void OpenBag(bool _bModal)
	{
		Open(EnumNGUIWindow.Bag.ToString(), _bModal, false);
		Open(EnumNGUIWindow.Toolbelt.ToString(), _bModal, false);
	}

	public void CloseBag()
	{
		Close(EnumNGUIWindow.Bag.ToString());
		Close(EnumNGUIWindow.Toolbelt.ToString());
	}

	/// <summary>Centres every window on a screen of the given size.</summary>
	public void RecenterAllWindows(int _width, int _height)
	{
		foreach (GUIWindow window in windows.Values)
		{
			window.windowRect.x = (_width - window.windowRect.width) / 2f;
			window.windowRect.y = (_height - window.windowRect.height) / 2f;
		}
	}

	protected void Update()
	{
		foreach (GUIWindow window in openWindows.ToArray())
		{
			window.Update();
		}
	}

	protected void OnGUI()
	{
		GUIWindow[] open = openWindows.ToArray();
		for (int i = 0; i < open.Length; i++)
		{
			GUIWindow window = open[i];
			GUI.Window(i, window.windowRect, _id => window.OnGUI(!IsInputLocked), window.id);
		}
	}
}
