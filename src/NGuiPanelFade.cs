using UnityEngine;

/// <summary>Fades its panel out over fadeTime seconds, then hides it; shown again, it is opaque.</summary>
public class NGuiPanelFade : MonoBehaviour
{
	public float fadeTime = 0.5f;

	private bool bFadingOut;

	protected void OnEnable()
	{
		bFadingOut = false;
		GetComponent<UIPanel>().alpha = 1f;
	}

	public void StartFadeOut()
	{
		bFadingOut = true;
	}

	protected void Update()
	{
		if (bFadingOut)
		{
			UIPanel panel = GetComponent<UIPanel>();
			panel.alpha = Mathf.Max(0f, panel.alpha - Time.deltaTime / fadeTime);
			if (panel.alpha <= 0f)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
