/*
 * A sprite view that keeps the sprite name in a field until createWidgets adds the NGUI UISprite
 * and copies the name in. After that, changes go straight to the widget. Subclasses such as
 * XUiV_Button reach the widget through the protected sprite field.
 */
using UnityEngine;

/// <summary>A sprite; the "sprite" attribute names it.</summary>
public class XUiV_Sprite : XUiView
{
	protected UISprite sprite;

	private string spriteName = "";

	public XUiV_Sprite(string _id) : base(_id)
	{
	}

	public string SpriteName
	{
		get { return spriteName; }
		set
		{
			spriteName = value;
			if (sprite != null)
			{
				sprite.spriteName = value;
			}
		}
	}

	protected override void createWidgets(GameObject _go)
	{
		sprite = _go.AddComponent<UISprite>();
		sprite.spriteName = spriteName;
	}

	public override bool ParseAttribute(string attribute, string value, XUiController _parent)
	{
		if (attribute == "sprite")
		{
			SpriteName = value;
			return true;
		}
		return base.ParseAttribute(attribute, value, _parent);
	}
}
