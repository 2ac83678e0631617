// The start's calls into members that the engine and plug-in stand-ins add to their existing classes (pointed at them at merge).
using UnityEngine;

public static class HostCalls
{
	// UICamera.Tap(go): OnPress(true), OnPress(false), OnClick as NGUI's camera does on a click.
	public static void Tap(GameObject go) => throw null;
	// EtceteraBinding.OpenAlertText / AnswerAlert(buttonText).
	public static string OpenAlertText => throw null;
	public static bool AnswerAlert(string buttonText) => throw null;
	// UISlider/UICheckbox eventReceiver + functionName.
	public static void Notify(UISlider slider, GameObject receiver, string functionName) => throw null;
	public static void Notify(UICheckbox checkbox, GameObject receiver, string functionName) => throw null;
	// Animation.AddClip(new AnimationClip { length }, name).
	public static void AddClip(Animation animation, string name, float length) => throw null;
}
