// NGUI stand-in: tweens step a factor over their duration each frame (once, looping or ping-pong) and apply it.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong
	}

	public Style style;

	public float duration = 1f;

	private float mFactor;

	protected void Update()
	{
		mFactor += Time.deltaTime / duration;
		float f = mFactor;
		if (style == Style.Once && f >= 1f)
		{
			f = 1f;
			enabled = false;
		}
		else if (style == Style.Loop)
		{
			f -= Mathf.Floor(f);
		}
		else if (style == Style.PingPong)
		{
			f = Mathf.PingPong(f, 1f);
		}
		OnUpdate(f);
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenColor : UITweener
{
	public Color from = Color.white;

	public Color to = Color.white;

	protected override void OnUpdate(float factor)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null)
		{
			w.color = Color.Lerp(from, to, factor);
		}
	}
}
