/// <summary>The tabs of the window groups: the button named after the selected one is shown selected.</summary>
public class XUiC_WindowSelector : XUiController
{
	public void SetSelected(string _name)
	{
		foreach (XUiController child in children)
		{
			if (child.ViewComponent is XUiV_Button button)
			{
				button.Selected = button.ID == _name;
			}
		}
	}
}
