// NGUI stand-in: progress bars and sliders keep a 0..1 value (snapped to steps) and, once started and active, fire onChange when it changes (and once at Start, so labels show the first value).
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public Transform thumb;

	public int numberOfSteps;

	public float alpha = 1f;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	private float mValue = 1f;

	private bool mStarted;

	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val)
			{
				return;
			}
			float before = this.value;
			mValue = val;
			if (mStarted && before != this.value && isActiveAndEnabled)
			{
				Notify();
			}
		}
	}

	protected void Start()
	{
		mStarted = true;
		Notify();
	}

	private void Notify()
	{
		UIProgressBar old = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = old;
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}
