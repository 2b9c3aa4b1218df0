// NGUI stand-in: a button fires its onClick list when clicked while enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected void OnClick()
	{
		if (current == null && enabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}
