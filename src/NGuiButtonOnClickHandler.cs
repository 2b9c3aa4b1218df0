using UnityEngine;

/// <summary>On a button: a click is handed to OnClickDelegate with the button's transform.</summary>
public class NGuiButtonOnClickHandler : MonoBehaviour
{
	public INGuiButtonOnClick OnClickDelegate;

	protected void OnClick()
	{
		if (OnClickDelegate != null)
		{
			OnClickDelegate.NGuiButtonOnClick(transform);
		}
	}
}
