/*
 * Waits for a tap on the continue button, then asks the HUD to build the game-over screen and
 * hides this prompt.
 */
using UnityEngine;

public class GameOverTapToContinue : MonoBehaviour {
    public TweenColor continueTween;
    public GameObject continueButton;

    void OnEnable()
    {
        // Subscribing in OnEnable and removing in OnDisable keeps exactly one handler no matter
        // how often the prompt is shown.
        UIEventListener.Get( continueButton ).onClick += TapToContinue;
        if( continueTween && !continueTween.enabled  )
            continueTween.enabled = true;
    }

    void OnDisable()
    {
        UIEventListener.Get( continueButton ).onClick -= TapToContinue;
    }

    void TapToContinue( GameObject sender )
    {
        var rr = Railrider.Instance;
        if( rr )
            rr.hudComp.CreateGameOverScreen();

        if( continueTween )
        {
            // Resetting the tween and setting the label alpha to zero makes the prompt start
            // hidden the next time it is enabled.
            continueTween.Reset();

            UILabel label = continueTween.GetComponent<UILabel>();
            if( label )
                label.alpha = 0.0f;
        }

        // Deactivating runs OnDisable, which removes this click handler.
        NGUITools.SetActive( gameObject, false );
    }
}
