/*
 * Forwards NGUI's click, double-click and tooltip messages on its object to delegates set in code,
 * each call passing the object; an unset delegate makes its event do nothing.
 */
using UnityEngine;

/// <summary>Hands an object's NGUI events (click, double-click, tooltip) to delegates set in code.</summary>
public class NGuiEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject _go);

	public delegate void BoolDelegate(GameObject _go, bool _state);

	public VoidDelegate onClick;

	public VoidDelegate onDoubleClick;

	public BoolDelegate onTooltip;

	public static NGuiEventListener Get(GameObject _go)
	{
		NGuiEventListener listener = _go.GetComponent<NGuiEventListener>();
		// Reuses a listener already on the object, so repeated Get calls share one set of handlers
		// instead of stacking components.
		return listener != null ? listener : _go.AddComponent<NGuiEventListener>();
	}

	protected void OnClick()
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}

	protected void OnDoubleClick()
	{
		if (onDoubleClick != null)
		{
			onDoubleClick(gameObject);
		}
	}

	protected void OnTooltip(bool _show)
	{
		if (onTooltip != null)
		{
			onTooltip(gameObject, _show);
		}
	}
}
