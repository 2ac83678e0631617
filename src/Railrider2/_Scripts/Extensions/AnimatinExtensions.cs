/*
 * Coroutine helpers that start a named clip on a legacy Animation with Play, Blend or CrossFade,
 * wait out the clip's length in scaled frame time, then call onComplete with the given parameter.
 * Each must be driven by StartCoroutine. An empty name, or a clip the Animation lacks, ends the
 * coroutine at once without calling onComplete.
 */
using System;
using System.Collections;
using UnityEngine;

public static class AnimatinExtensions
{
    public static IEnumerator Play<T>( this Animation animation, string clipName, T onCompleteParam, Action<T> onComplete)
    {
        if (!string.IsNullOrEmpty(clipName))
        {
            AnimationClip clip = animation.GetClip(clipName);
            if (null != clip)
            {
                // The wait counts down the clip's own length rather than polling whether the
                // animation is still playing; e.g. a 1 s clip at deltaTime 0.25 runs four frames
                // before the callback.
                float clipLength = clip.length;
                animation.Play(clipName);
                while (clipLength > 0f)
                {
                    clipLength -= Time.deltaTime;
                    yield return null;
                }

                if (null != onComplete)
                {
                    onComplete(onCompleteParam);
                }
            }
        }
    }

    public static IEnumerator Blend<T>( this Animation animation, string clipName, T onCompleteParam, Action<T> onComplete )
    {
        if (!string.IsNullOrEmpty(clipName))
        {
            AnimationClip clip = animation.GetClip(clipName);
            if (null != clip)
            {
                float clipLength = clip.length;
                // Blend eases this clip's weight in without stopping other clips; the wait and
                // callback work as in Play.
                animation.Blend(clipName);
                while (clipLength > 0f)
                {
                    clipLength -= Time.deltaTime;
                    yield return null;
                }

                if (null != onComplete)
                {
                    onComplete(onCompleteParam);
                }
            }
        }
    }

    public static IEnumerator CrossFade<T>( this Animation animation, string clipName, T onCompleteParam, Action<T> onComplete )
    {
        if (!string.IsNullOrEmpty(clipName))
        {
            AnimationClip clip = animation.GetClip(clipName);
            if (null != clip)
            {
                float clipLength = clip.length;
                // CrossFade fades other clips out while this one fades in; only the named clip's
                // length sets the wait.
                animation.CrossFade(clipName);
                while (clipLength > 0f)
                {
                    clipLength -= Time.deltaTime;
                    yield return null;
                }

                if (null != onComplete)
                {
                    onComplete(onCompleteParam);
                }
            }
        }
    }
}
