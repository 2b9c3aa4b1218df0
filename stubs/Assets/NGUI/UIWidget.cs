// NGUI stand-in: widgets (labels, sprites, textures) keep what they show: text, sprite, colour and alpha.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";

	public float fillAmount;
}

public class UITexture : UIWidget
{
}
