/*
 * A texture view that wraps an NGUI UITexture. Texture reads and writes the widget directly, so
 * createWidgets must have run first.
 */
using UnityEngine;

/// <summary>A texture shown in a window.</summary>
public class XUiV_Texture : XUiView
{
	private UITexture texture;

	public XUiV_Texture(string _id) : base(_id)
	{
	}

	public Texture Texture
	{
		get { return texture.mainTexture; }
		set { texture.mainTexture = value; }
	}

	protected override void createWidgets(GameObject _go)
	{
		texture = _go.AddComponent<UITexture>();
	}
}
