using System;

/// <summary>Whether the pointer came over the view or left it.</summary>
public class OnHoverEventArgs : EventArgs
{
	public bool IsOver;

	public OnHoverEventArgs(bool _isOver)
	{
		IsOver = _isOver;
	}
}
