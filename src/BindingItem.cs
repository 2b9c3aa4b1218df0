/// <summary>An attribute written as {FieldName}: its value comes from the controllers' GetBindingValue.</summary>
public class BindingItem
{
	public string FieldName;

	public XUiView View;

	public string Attribute;

	public BindingItem(string _fieldName, XUiView _view, string _attribute)
	{
		FieldName = _fieldName;
		View = _view;
		Attribute = _attribute;
	}
}
