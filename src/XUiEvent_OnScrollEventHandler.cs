/// <summary>
/// Signature of XUiController.OnScroll: sender, and the wheel delta in OnScrollEventArgs.
/// </summary>
public delegate void XUiEvent_OnScrollEventHandler(XUiController _sender, OnScrollEventArgs _e);
