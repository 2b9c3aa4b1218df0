using UnityEngine;

/// <summary>A button that opens its url in the browser.</summary>
public class NGuiButtonWWW : MonoBehaviour
{
	public string url;

	protected void OnClick()
	{
		if (!string.IsNullOrEmpty(url))
		{
			Application.OpenURL(url);
		}
	}
}
