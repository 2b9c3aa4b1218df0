/// <summary>Page buttons: "pageUp" and "pageDown" step the page between 0 and LastPageNumber, "pageNumber" shows it from 1.</summary>
public class XUiC_Paging : XUiController
{
	public int LastPageNumber;

	private int currentPageNumber;

	public event XUiEvent_PageChangedEventHandler OnPageChanged;

	public int CurrentPageNumber
	{
		get { return currentPageNumber; }
	}

	public override void Init()
	{
		base.Init();
		GetChildById("pageUp").OnPress += (_sender, _e) => PageUp();
		GetChildById("pageDown").OnPress += (_sender, _e) => PageDown();
	}

	public void PageUp()
	{
		if (currentPageNumber < LastPageNumber)
		{
			setPage(currentPageNumber + 1);
		}
	}

	public void PageDown()
	{
		if (currentPageNumber > 0)
		{
			setPage(currentPageNumber - 1);
		}
	}

	/// <summary>Back to the first page.</summary>
	public void Reset()
	{
		setPage(0);
	}

	private void setPage(int _page)
	{
		currentPageNumber = _page;
		((XUiV_Label)GetChildById("pageNumber").ViewComponent).Text = (_page + 1).ToString();
		if (OnPageChanged != null)
		{
			OnPageChanged();
		}
	}
}
