/*
 * A sprite view that can be clicked and shown selected. createWidgets adds a BoxCollider so NGUI
 * can deliver clicks and hovers to its object, and Selected tints the sprite yellow when on and
 * white when off.
 */
using UnityEngine;

/// <summary>A clickable sprite; its sprite is the default one, and a selected button is tinted yellow.</summary>
public class XUiV_Button : XUiV_Sprite
{
	private bool selected;

	public XUiV_Button(string _id) : base(_id)
	{
	}

	public string DefaultSpriteName
	{
		get { return SpriteName; }
	}

	public bool Selected
	{
		get { return selected; }
		set
		{
			selected = value;
			if (sprite != null)
			{
				sprite.color = value ? Color.yellow : Color.white;
			}
		}
	}

	protected override void createWidgets(GameObject _go)
	{
		base.createWidgets(_go);
		_go.AddComponent<BoxCollider>();
		// Applies any Selected value set before the widget existed, while sprite was still null.
		Selected = selected;
	}

	public override bool ParseAttribute(string attribute, string value, XUiController _parent)
	{
		if (attribute == "selected")
		{
			// bool.Parse accepts only "true" or "false", ignoring case, and throws on anything
			// else.
			Selected = bool.Parse(value);
			return true;
		}
		return base.ParseAttribute(attribute, value, _parent);
	}
}
