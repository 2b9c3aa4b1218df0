// NGUI stand-in: a popup list; a click opens it, and choosing one of its items sets value and fires onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public bool isOpen { get; private set; }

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
		isOpen = enabled && !isOpen;
	}

	/// <summary>A click on one of the open list's items: it becomes the value and the list closes.</summary>
	public void OnItemClick(string item)
	{
		if (isOpen && items.Contains(item))
		{
			isOpen = false;
			value = item;
		}
	}
}
