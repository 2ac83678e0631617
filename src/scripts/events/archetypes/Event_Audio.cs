/*
 * Crossfades from one AudioSource to another when the stage event fires, following Railrider's
 * separate music and sound-effect mute flags. Init silences both sources unless initialAudio
 * schedules ForcePlay. TriggerEvent begins stopping the old source and sets queuePlay, and Update
 * waits until the old source is quiet before starting the new one. For music, the old track's
 * sample position carries over so the new track picks up at the same point, and environment audio
 * has its pitch follow player speed each frame.
 */
using UnityEngine;

// used for crossfading between music tracks
public class Event_Audio : StageEvent
{
	public AudioSource stopAudioSource;
	public AudioSource playAudioSource;
	protected AudioSettingsController _stopAudioSettingsController;
	protected AudioSettingsController _playAudioSettingsController;
	/// <summary>
	/// Set by TriggerEvent and cleared once Update or ForcePlay handles the play source.
	/// </summary>
	protected bool queuePlay;
	/// <summary>
	/// Sample position of the outgoing music track, copied onto the incoming clip; 0 when there is
	/// no stop source.
	/// </summary>
	protected int stoppedTimeSamples;
	public bool initialAudio;
	public bool isMusic;
	public bool isEnv;

	public override void Init(FallingGuide _fg)
	{
		base.Init(_fg);

		var rr = Railrider.Instance;

		if(null != stopAudioSource)
			_stopAudioSettingsController = stopAudioSource.GetComponent<AudioSettingsController>();

		if(null != playAudioSource)
			_playAudioSettingsController = playAudioSource.GetComponent<AudioSettingsController>();

		queuePlay = false;

		if(null != stopAudioSource)
		{
			if(null != _stopAudioSettingsController)
				_stopAudioSettingsController.StopAudio();
			else
				stopAudioSource.Stop();

			stopAudioSource.enabled = false;
		}

		// kick playing if needed
		if(initialAudio)
		{
			// always call manual play next invoke because playOnUnmute has to be set to true for the initial audio
			if(null != _playAudioSettingsController)
				_playAudioSettingsController.playOnUnmute = true;

			// && binds tighter than ||, so sfx events check sfxMute and music events check
			// musicMute; the same test recurs below.
			if(!isMusic && !rr.sfxMute || isMusic && !rr.musicMute)
				Invoke("ForcePlay", 0.25f);
		}
		else if(null != playAudioSource)
		{
			if(null != _playAudioSettingsController)
				_playAudioSettingsController.StopAudio();
			else
				playAudioSource.Stop();
			
			playAudioSource.enabled = false;
		}
	}

	void ForcePlay()
	{
		queuePlay = false;
		// Returning when the source is already playing keeps a second call from restarting the
		// track.
		if(null == playAudioSource || playAudioSource.isPlaying)
			return;

		if(isEnv)
			playAudioSource.pitch = 0.5f * Time.timeScale;

		if(null != _playAudioSettingsController)
		{
			_playAudioSettingsController.playOnUnmute = true;
			// With a controller, enabled follows its muteSetting rather than being forced on.
			playAudioSource.enabled = _playAudioSettingsController.muteSetting;
			_playAudioSettingsController.PlayAudio(Railrider.Instance, 0.25f);
		}
		else
		{
			playAudioSource.enabled = true;
			StartCoroutine(playAudioSource.Play(0.25f));
		}
	}

	public override void TriggerEvent(int alt)
	{
		// really should never go here, some hard-coding maybe but avoid overlapping tracks
		if(IsInvoking("ForcePlay"))
			return;

		// always blindly mark audio to play on unmute because if queuePlay is true, it'll play once all targets are off
		if(null != _playAudioSettingsController)
			_playAudioSettingsController.playOnUnmute = true;
		if(null != _stopAudioSettingsController)
			_stopAudioSettingsController.playOnUnmute = false;

		var rr = Railrider.Instance;
		// When the channel is audible, playback is deferred to Update so it starts only after the
		// stop source has gone quiet.
		if(!isMusic && !rr.sfxMute || isMusic && !rr.musicMute)
			queuePlay = true;
		else if(null != playAudioSource)
		{
			if(null != _playAudioSettingsController)
				// will be muted, otherwise...
				_playAudioSettingsController.StopAudio();
			else
				playAudioSource.Stop();
			
			playAudioSource.enabled = false;
		}

		// Without a stop source, the music position resets to 0 so the new track starts from its
		// beginning.
		if(null != stopAudioSource)
		{
			if(isMusic)
				// hold location, could be mid-stream
				stoppedTimeSamples = stopAudioSource.timeSamples;

			// When the channel is audible, the source stops using the 0.25 timed call and stays
			// enabled; when muted, it stops at once and is disabled.
			if(!isMusic && !rr.sfxMute || isMusic && !rr.musicMute)
			{
				if(null != _stopAudioSettingsController)
					_stopAudioSettingsController.StopAudio(0.25f);
				else
					StartCoroutine(stopAudioSource.Stop(0.25f));
			}
			else
			{
				if(null != _stopAudioSettingsController)
					_stopAudioSettingsController.StopAudio();
				else
					stopAudioSource.Stop();

				stopAudioSource.enabled = false;
			}
		}
		else if(isMusic)
			stoppedTimeSamples = 0;
	}

	void Update()
	{
		if(null == playAudioSource)
			return;

		if(queuePlay)
		{
			var rr = Railrider.Instance;
			var playIt = false;
			if(null == stopAudioSource)
			{
				playIt = true;
				if(isMusic)
					stoppedTimeSamples = 0;
			}
			else if(!stopAudioSource.isPlaying)
			{
				playIt = true;
				// Read again here, after the stop source has gone quiet, so the carried position
				// is current.
				if(isMusic)
					stoppedTimeSamples = stopAudioSource.timeSamples;
			}

			if(playIt)
			{
				queuePlay = false;
				if(null != _playAudioSettingsController)
					_playAudioSettingsController.playOnUnmute = true;

				if(isMusic)
				{
					// Wraps once past the clip end: with 100000 samples, a stored 120000 starts at
					// 20000, while 50000 is used as is.
					playAudioSource.timeSamples = stoppedTimeSamples < playAudioSource.clip.samples ? stoppedTimeSamples : stoppedTimeSamples - playAudioSource.clip.samples;
				}

				if(!isMusic && !rr.sfxMute || isMusic && !rr.musicMute)
				{
					if(isEnv)
						playAudioSource.pitch = 0.5f * Time.timeScale;

					if(null != _playAudioSettingsController)
					{
						playAudioSource.enabled = _playAudioSettingsController.muteSetting;
						
						_playAudioSettingsController.PlayAudio(rr, 0.25f);
					}
					else
					{
						playAudioSource.enabled = true;
						StartCoroutine(playAudioSource.Play(0.25f));
					}
				}
				else
				{
					// mute status must get handled here
					if(null != _playAudioSettingsController)
						_playAudioSettingsController.StopAudio();
					else
						playAudioSource.Stop();

					playAudioSource.enabled = false;
				}
			}
		}

		// Pitch eases toward (0.5 + 0.5 × speedFactor) × timeScale at rate 4 × dt; at timeScale 1,
		// a speedFactor of 0 targets 0.5 and a speedFactor of 1 targets 1.0.
		if(isEnv && playAudioSource.isPlaying)
		{
			var rr2 = Railrider.Instance;
			if(null != rr2)
				playAudioSource.pitch = MathS.Lerp(playAudioSource.pitch, (0.5f + 0.5f * rr2.movComp.speedFactor) * Time.timeScale, 4f * AverageDeltaTime.DtOnUpdate);
		}
	}
}
