/*
 * Extension methods on AudioSource. Plain calls assign and start a clip. Coroutines wait for
 * playback to stop before calling a callback, fade volume in from zero, or fade it out and then
 * stop. The fading coroutines set isBeingFaded on an AudioSettingsController on the same object,
 * if there is one, for the length of the fade. Coroutine overloads do nothing until driven by
 * StartCoroutine.
 */
using System;
using UnityEngine;
using System.Collections;

public static class AudioSourceExtensions
{
    /// <summary>
    /// Does not start playback; it only waits while the source is playing, so on a silent source
    /// the callback runs on the first step.
    /// </summary>
    public static IEnumerator Play( this AudioSource audioSource, Action onComplete )
    {
        while (audioSource.isPlaying)
        {
            yield return null;
        }

        if (null != onComplete)
        {
            onComplete();
        }
    }

    public static void PlayClip( this AudioSource audioSource, AudioClip audioClip )
    {
        audioSource.clip = audioClip;
        audioSource.Play();
    }

    public static IEnumerator PlayClip( this AudioSource audioSource, AudioClip audioClip, Action onComplete )
    {
        audioSource.PlayClip(audioClip);

        while (audioSource.isPlaying)
        {
            yield return null;
        }

        if (null != onComplete)
        {
            onComplete();
        }
    }

    public static void PlayRandomClip( this AudioSource audioSource, AudioClip[] audioClips )
    {
        if (null != audioClips)
        {
            // Random.Range with int arguments excludes the upper bound, so the index stays within
            // 0 to Length - 1.
            audioSource.PlayClip(audioClips[UnityEngine.Random.Range(0, audioClips.Length)]);
        }
    }

    public static IEnumerator PlayRandomClip( this AudioSource audioSource, AudioClip[] audioClips, Action onComplete )
    {
        audioSource.PlayRandomClip(audioClips);

        while (audioSource.isPlaying)
        {
            yield return null;
        }

        if (null != onComplete)
        {
            onComplete();
        }
    }

    public static IEnumerator Play( this AudioSource audioSource, float fadeInTime )
    {
        AudioSettingsController asc = audioSource.GetComponent<AudioSettingsController>();
        // The flag is cleared only when the loop below finishes, so it stays true for the whole
        // fade.
        if (null != asc) { asc.isBeingFaded = true; }

        audioSource.volume = 0f;
        audioSource.Play();

        // Volume rises by deltaTime / fadeInTime each frame; e.g. fadeInTime 2 at deltaTime 0.5
        // adds 0.25 per frame and reaches 1 after four frames.
        while (audioSource.volume < 1f)
        {
            float dt = Time.deltaTime;
            audioSource.volume += dt / fadeInTime;

            yield return null;
        }

        if (null != asc) { asc.isBeingFaded = false; }
    }

    public static IEnumerator Play( this AudioSource audioSource, float fadeInTime, float maxVolume )
    {
        AudioSettingsController asc = audioSource.GetComponent<AudioSettingsController>();
        if (null != asc) { asc.isBeingFaded = true; }

        audioSource.volume = 0f;
        audioSource.Play();

        while (audioSource.volume < maxVolume)
        {
            float dt = Time.deltaTime;
            // Math.Min pins the last step to maxVolume exactly, so the loop ends on that value;
            // e.g. maxVolume 0.6 with steps of 0.25 goes 0.25, 0.5, 0.6.
            audioSource.volume = Math.Min(audioSource.volume + dt / fadeInTime, maxVolume);

            yield return null;
        }

        if (null != asc) { asc.isBeingFaded = false; }
    }

    public static IEnumerator PlayClip( this AudioSource audioSource, AudioClip audioClip, float fadeInTime )
    {
        AudioSettingsController asc = audioSource.GetComponent<AudioSettingsController>();
        if (null != asc) { asc.isBeingFaded = true; }

        // This is the same fade as Play(fadeInTime), but the clip is assigned first, so the given
        // clip is the one that starts.
        audioSource.clip = audioClip;
        audioSource.volume = 0f;
        audioSource.Play();

        while (audioSource.volume < 1f)
        {
            float dt = Time.deltaTime;
            audioSource.volume += dt / fadeInTime;

            yield return null;
        }

        if (null != asc) { asc.isBeingFaded = false; }
    }

    public static IEnumerator PlayClip( this AudioSource audioSource, AudioClip audioClip, float fadeInTime, float maxVolume )
    {
        AudioSettingsController asc = audioSource.GetComponent<AudioSettingsController>();
        if (null != asc) { asc.isBeingFaded = true; }

        audioSource.clip = audioClip;
        audioSource.volume = 0f;
        audioSource.Play();

        while (audioSource.volume < maxVolume)
        {
            float dt = Time.deltaTime;
            audioSource.volume = Math.Min(audioSource.volume + dt / fadeInTime, maxVolume);

            yield return null;
        }

        if (null != asc) { asc.isBeingFaded = false; }
    }

    public static IEnumerator Stop( this AudioSource audioSource, float fadeOutTime )
    {
        AudioSettingsController asc = audioSource.GetComponent<AudioSettingsController>();
        if (null != asc) { asc.isBeingFaded = true; }

        float startingVolume = audioSource.volume;

        while (audioSource.volume > 0f)
        {
            float dt = Time.deltaTime;
            // The step scales with the starting volume, so the fade takes about fadeOutTime
            // whatever the start; e.g. 0.5 over 1 s at deltaTime 0.25 drops 0.125 per frame,
            // taking four frames.
            audioSource.volume -= dt * startingVolume / fadeOutTime;

            yield return null;
        }

        // Playback stops only after the volume reaches zero or below.
        audioSource.Stop();

        if (null != asc) { asc.isBeingFaded = false; }
    }
}
