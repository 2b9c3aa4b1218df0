/// <summary>
/// Carries no argument, so a handler reads the new page from XUiC_Paging.CurrentPageNumber.
/// </summary>
public delegate void XUiEvent_PageChangedEventHandler();
