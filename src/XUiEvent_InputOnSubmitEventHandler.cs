/// <summary>
/// Signature of XUiC_TextInput.OnChangeHandler: the field and its current text.
/// </summary>
public delegate void XUiEvent_InputOnSubmitEventHandler(XUiController _sender, string _text);
