/// <summary>The header of a window that has no page tabs.</summary>
public class XUiC_WindowNonPagingHeader : XUiController
{
}
