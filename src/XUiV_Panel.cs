/// <summary>A plain container of views.</summary>
public class XUiV_Panel : XUiView
{
	public XUiV_Panel(string _id) : base(_id)
	{
	}
}
