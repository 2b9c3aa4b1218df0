// NGUI stand-in: a text input; a new value fires onChange, Submit (the Enter key) fires onSubmit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public GameObject selectOnTab;

	public bool isSelected;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	private string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (mValue != value)
			{
				mValue = value ?? "";
				UIInput old = current;
				current = this;
				EventDelegate.Execute(onChange);
				current = old;
			}
		}
	}

	public void Submit()
	{
		if (current == null)
		{
			current = this;
			EventDelegate.Execute(onSubmit);
			current = null;
		}
	}
}
