// NGUI stand-in: toggles (3.x UIToggle and 2.x UICheckbox) flip when clicked while enabled and tell their listeners.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	/// <summary>
	/// This field is never read here; NGUI uses it for toggles in a group, and this stub has no
	/// groups.
	/// </summary>
	public bool optionCanBeNone;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	private bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive != value)
			{
				mIsActive = value;
				UIToggle old = current;
				current = this;
				EventDelegate.Execute(onChange);
				current = old;
			}
		}
	}

	protected void OnClick()
	{
		if (enabled)
		{
			value = !value;
		}
	}
}

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public static UICheckbox current;

	public OnStateChange onStateChange;

	private bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked != value)
			{
				mChecked = value;
				UICheckbox old = current;
				current = this;
				onStateChange?.Invoke(mChecked);
				current = old;
			}
		}
	}

	protected void OnClick()
	{
		if (enabled)
		{
			isChecked = !isChecked;
		}
	}
}
