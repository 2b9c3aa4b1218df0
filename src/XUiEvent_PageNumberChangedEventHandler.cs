/// <summary>
/// Handler signature that receives one page number as an int.
/// </summary>
public delegate void XUiEvent_PageNumberChangedEventHandler(int _pageNumber);
