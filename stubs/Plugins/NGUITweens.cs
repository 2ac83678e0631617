// Stand-in for NGUI: tweens (run on unscaled time while enabled) and UIButtonTween.
using UnityEngine;

public class UITweener : MonoBehaviour {
	public float duration = 1f;
	public float delay;
	public int tweenGroup;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float factor, last, wait;
	bool started, backward;

	void OnEnable() { last = Time.realtimeSinceStartup; }

	void Update() {
		float now = Time.realtimeSinceStartup, dt = now - last;
		last = now;
		if (!started) { started = true; wait = delay; }
		if (wait > 0f) {
			wait -= dt;
			if (wait > 0f) return;
			dt = -wait;
		}
		// Linear and play-once only, unlike NGUI, which also applies its ease method and loop or
		// ping-pong styles.
		factor += (duration > 0f ? dt / duration : 1f) * (backward ? -1f : 1f);
		bool done = backward ? factor <= 0f : factor >= 1f;
		factor = Mathf.Clamp01(factor);
		Apply(factor);
		if (done) {
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected virtual void Apply(float f) {}

	public void Play(bool forward) {
		backward = !forward;
		enabled = true;
	}

	// Rewinds to the start of the current direction and applies it; does not start or stop the tween.
	public void Reset() {
		started = false;
		factor = backward ? 1f : 0f;
		Apply(factor);
	}
}

// Tints the widgets on its object.
public class TweenColor : UITweener {
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Apply(float f) {
		Color c = new Color(Mathf.Lerp(from.r, to.r, f), Mathf.Lerp(from.g, to.g, f), Mathf.Lerp(from.b, to.b, f), Mathf.Lerp(from.a, to.a, f));
		foreach (UIWidget w in GetComponents<UIWidget>()) w.color = c;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void Apply(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Apply(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}

// On click, plays forward the tweens on tweenTarget (none when it is null).
public class UIButtonTween : MonoBehaviour {
	public GameObject tweenTarget;

	void OnClick() {
		if (tweenTarget == null) return;
		foreach (UITweener t in tweenTarget.GetComponents<UITweener>()) t.Play(true);
	}
}
