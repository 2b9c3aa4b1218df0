/// <summary>
/// Signature of XUiController.OnPress: sender, with System.EventArgs.Empty as its argument.
/// </summary>
public delegate void XUiEvent_OnPressEventHandler(XUiController _sender, System.EventArgs _e);
