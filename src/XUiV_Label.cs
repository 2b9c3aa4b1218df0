/*
 * A text view that keeps its string in a field, so Text and the "text" attribute work before
 * createWidgets has made the NGUI UILabel.
 */
using UnityEngine;

/// <summary>A text; the "text" attribute sets it.</summary>
public class XUiV_Label : XUiView
{
	private UILabel label;

	private string text = "";

	public XUiV_Label(string _id) : base(_id)
	{
	}

	public string Text
	{
		get { return text; }
		set
		{
			text = value;
			if (label != null)
			{
				label.text = value;
			}
		}
	}

	protected override void createWidgets(GameObject _go)
	{
		label = _go.AddComponent<UILabel>();
		// Carries over any text that was set while label was still null.
		label.text = text;
	}

	public override bool ParseAttribute(string attribute, string value, XUiController _parent)
	{
		if (attribute == "text")
		{
			Text = value;
			return true;
		}
		return base.ParseAttribute(attribute, value, _parent);
	}
}
