/// <summary>A grid: its child element is repeated "rows" times "cols".</summary>
public class XUiV_Grid : XUiView
{
	public int Rows = 1;

	public int Columns = 1;

	public XUiV_Grid(string _id) : base(_id)
	{
	}

	public override bool ParseAttribute(string attribute, string value, XUiController _parent)
	{
		switch (attribute)
		{
			case "rows":
				Rows = int.Parse(value);
				return true;
			case "cols":
				Columns = int.Parse(value);
				return true;
		}
		return base.ParseAttribute(attribute, value, _parent);
	}
}
