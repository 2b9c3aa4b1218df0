/*
 * On click, activates the next panel and starts the current panel's fade-out.
 */
using UnityEngine;

public class NGuiSwitchToNextPanel : MonoBehaviour {
	protected void OnClick()
	{
		NextPanel.gameObject.SetActive(true);
		CurrentPanel.GetComponent<NGuiPanelFade>().StartFadeOut();
	}

	public Transform CurrentPanel;
	public Transform NextPanel;
}
