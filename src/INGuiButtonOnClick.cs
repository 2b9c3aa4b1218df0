using UnityEngine;

/// <summary>A window that handles clicks on its buttons (sent by NGuiButtonOnClickHandler).</summary>
public interface INGuiButtonOnClick
{
	void NGuiButtonOnClick(Transform _t);
}
