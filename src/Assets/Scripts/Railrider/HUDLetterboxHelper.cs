// The game's cinematic letterbox bars (missing from the decompile): fades the widgets of its NGUI panel in and out while allowed.
using UnityEngine;
using System.Collections;

public class HUDLetterboxHelper : MonoBehaviour
{
	public UIPanel uiPanel;
	public HUDLetterboxState currentState = HUDLetterboxState.Off;

	bool _allowed = true;
	/// <summary>
	/// This holds the last alpha that was set, and each fade starts from it.
	/// </summary>
	float _alpha = 0f;

	// reset (level start): bars off; otherwise (resume) the bars come back as they were.
	public void Allow(bool reset)
	{
		_allowed = true;
		if (reset)
			currentState = HUDLetterboxState.Off;
		// The state is restored at once with no fade: full for On, none otherwise.
		SetAlpha(HUDLetterboxState.On == currentState ? 1f : 0f);
	}

	// reset (back to the menu): bars off; otherwise (pause, game over) they are only hidden.
	public void Disallow(bool reset = false)
	{
		_allowed = false;
		// Stopping the fades started on this component keeps one from raising the bars again.
		StopAllCoroutines();
		if (reset)
			currentState = HUDLetterboxState.Off;
		SetAlpha(0f);
	}

	public IEnumerator ShowLetterbox(float fadeDuration)
	{
		// While disallowed, a show does nothing, not even change the state. A hide always applies.
		if (_allowed)
		{
			currentState = HUDLetterboxState.On;
			yield return Fade(1f, fadeDuration);
		}
	}

	public IEnumerator HideLetterbox(float fadeDuration)
	{
		currentState = HUDLetterboxState.Off;
		yield return Fade(0f, fadeDuration);
	}

	IEnumerator Fade(float to, float duration)
	{
		float from = _alpha;
		// A duration of zero or less skips the loop and jumps straight to the target.
		for (float t = 0f; t < duration; t += Time.deltaTime)
		{
			SetAlpha(Mathf.Lerp(from, to, t / duration));
			yield return null;
		}
		// The last step in the loop stays below the target, so it is set exactly here.
		SetAlpha(to);
	}

	void SetAlpha(float alpha)
	{
		_alpha = alpha;
		if (null == uiPanel)
			return;
		// The panel's object is only activated to show the bars. At alpha 0 it is left as it is.
		if (alpha > 0f && !uiPanel.gameObject.active)
			NGUITools.SetActive(uiPanel.gameObject, true);
		// Passing true includes widgets on inactive children.
		foreach (UIWidget widget in uiPanel.GetComponentsInChildren<UIWidget>(true))
			widget.alpha = alpha;
	}
}
