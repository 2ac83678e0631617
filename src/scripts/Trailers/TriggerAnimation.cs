/*
 * Handles the OnTriggerAnim message by cross-fading the Animation component to the assigned clip
 * by name; it does nothing if either one is unset.
 */
using UnityEngine;

public class TriggerAnimation : MonoBehaviour {

    public Animation animationComp;
    public AnimationClip animationClip;

    void OnTriggerAnim()
    {
        if( animationComp && animationClip )
        {
            animationComp.CrossFade( animationClip.name );
        }
    }
}
