// Stand-in for NGUI: the host's tap (UICamera.Tap), event listeners, button messages, checkboxes and sliders.
using UnityEngine;

public class UICamera : MonoBehaviour {
	// The host's click on go, as NGUI's camera does it: OnPress(true), OnPress(false), OnClick; only if go is active in the hierarchy and its collider (if any) is enabled.
	public static void Tap(GameObject go) {
		for (Transform t = go.transform; t != null; t = t.parent)
			if (!t.gameObject.active) return;
		if (go.collider != null && !go.collider.enabled) return;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public VoidDelegate onClick;
	public BoolDelegate onPress;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

// On click, sends functionName with this button's GameObject to target (its own object when null).
public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName;

	void OnClick() {
		if (string.IsNullOrEmpty(functionName)) return;
		(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// In its first frame it sends its state (after every Start of that frame, so its receiver is ready); a click toggles isChecked; each change sends functionName with the new state to eventReceiver (its own object when null).
// Checkboxes sharing a radioButtonRoot are a radio group: checking one unchecks the others; a click on the checked one does nothing.
public class UICheckbox : MonoBehaviour {
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public Transform radioButtonRoot;
	[SerializeField] bool mChecked = true;
	bool mSent;

	public bool isChecked {
		get { return mChecked; }
		set {
			if (mChecked == value) return;
			mChecked = value;
			if (value && radioButtonRoot != null)
				foreach (UICheckbox c in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
					if (c != this && c.radioButtonRoot == radioButtonRoot) c.isChecked = false;
			Send(value);
		}
	}

	void Send(bool state) {
		if (!string.IsNullOrEmpty(functionName))
			(eventReceiver != null ? eventReceiver : gameObject).SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
	}

	void Update() {
		if (mSent) return;
		mSent = true;
		Send(mChecked);
	}

	void OnClick() { if (radioButtonRoot == null || !mChecked) isChecked = !isChecked; }
}

// sliderValue is 0..1; each change sends functionName to eventReceiver. A press moves it to the finger: the slider spans the screen's width.
public class UISlider : MonoBehaviour {
	public Transform thumb;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	[SerializeField] float mValue = 1f;

	public float sliderValue {
		get { return mValue; }
		set {
			value = Mathf.Clamp01(value);
			if (mValue == value) return;
			mValue = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnPress(bool pressed) { if (pressed) sliderValue = Input.mousePosition.x / Screen.width; }

	/// <summary>
	/// Empty here; NGUI's ForceUpdate redraws the thumb and foreground.
	/// </summary>
	public void ForceUpdate() {}
}
