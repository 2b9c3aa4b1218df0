using UnityEngine;

/// <summary>The one tooltip on screen: a label that ShowText fills and shows, or hides with null.</summary>
public class NGuiTooltip : MonoBehaviour
{
	private static NGuiTooltip instance;

	protected void Awake()
	{
		instance = this;
	}

	public static void ShowText(string _text)
	{
		if (instance != null)
		{
			instance.GetComponent<UILabel>().text = _text ?? string.Empty;
			instance.GetComponent<UILabel>().enabled = _text != null;
		}
	}
}
