// Stand-in for NGUI's tweens (UITweener, TweenScale, TweenAlpha, TweenPosition): an enabled tween runs once in scaled time.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TweenAlpha here only sets the alpha of a UIWidget on the same object, while NGUI's also fades
/// panels.
/// </summary>
public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float time;

	public void Reset () {
		time = 0;
		Sample(0);
	}

	public void PlayForward () {
		enabled = true;
	}

	protected void Update () {
		time += Time.deltaTime;
		float t = duration > 0 ? Mathf.Clamp01(time / duration) : 1;
		Sample(t);
		if (t >= 1) {
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	protected abstract void Sample (float _t);
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample (float _t) {
		transform.localScale = from + (to - from) * _t;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void Sample (float _t) {
		transform.localPosition = from + (to - from) * _t;
	}
}

public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	protected override void Sample (float _t) {
		GetComponent<UIWidget>().color.a = Mathf.Lerp(from, to, _t);
	}
}
