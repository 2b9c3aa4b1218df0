/// <summary>
/// Signature of XUiController.OnHover: sender, and whether the pointer is over it.
/// </summary>
public delegate void XUiEvent_OnHoverEventHandler(XUiController _sender, OnHoverEventArgs _e);
