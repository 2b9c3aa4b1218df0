/// <summary>The tooltip: its label shows ToolTip; Current is the one the windows write to.</summary>
public class XUiC_ToolTip : XUiController
{
	public static XUiC_ToolTip Current;

	public string ToolTip
	{
		get { return ((XUiV_Label)ViewComponent).Text; }
		set { ((XUiV_Label)ViewComponent).Text = value; }
	}

	public override void Init()
	{
		base.Init();
		Current = this;
	}
}
