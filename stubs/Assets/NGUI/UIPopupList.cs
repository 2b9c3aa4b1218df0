// NGUI stand-in: a popup list; a click opens it, and choosing one of its items sets value and fires onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();

	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>Whether the list that fires onChange is open: a pick from the list, not a value set in code.</summary>
	public static bool isOpen => current != null && current.mOpen;

	private bool mOpen;

	private string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem != value)
			{
				mSelectedItem = value;
				if (mSelectedItem != null && current != this)
				{
					UIPopupList old = current;
					current = this;
					EventDelegate.Execute(onChange);
					current = old;
				}
			}
		}
	}

	protected void OnClick()
	{
		mOpen = enabled && !mOpen;
	}

	/// <summary>A click on one of the open list's items: it becomes the value, then the list closes.</summary>
	public void OnItemClick(string item)
	{
		if (mOpen && items.Contains(item))
		{
			value = item;
			mOpen = false;
		}
	}
}
