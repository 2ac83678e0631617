/*
 * Applies the rider's global mute and volume settings to one AudioSource. Awake and OnEnable
 * capture the clip's authored volume and pitch once and read the mute flag for its category.
 * Update then keeps the volume at the authored volume times the user setting, scales pitch with
 * Time.timeScale for effects and ambience, and enables or disables the source as the mute flag
 * changes. Through static fields, PlayAudio and StopAudio keep one active music controller and one
 * active environment controller, and starting a new one stops the previous one.
 */
using UnityEngine;

public class AudioSettingsController : MonoBehaviour 
{
	/// <summary>
	/// Single slot for the playing music controller. PlayAudio stops the current holder before
	/// claiming the slot, and StopAudio clears the slot only if this controller holds it.
	/// activeEnvController follows the same rule for Env audio.
	/// </summary>
	public static AudioSettingsController activeMusicController = null;
	public static AudioSettingsController activeEnvController;
	
	public AudioType audioType;
	
	public bool playOnUnmute;
	
	protected bool _isBeingFaded;
	public bool isBeingFaded
	{
		get { return _isBeingFaded; }
		set { _isBeingFaded = value; }
	}
	
	public bool playOnAwake;
	public bool ignoreTimeScale;
	
	/// <summary>
	/// -1 means not captured yet. Awake or OnEnable fill it from audio.volume once, so later
	/// runtime volume changes never replace the authored level.
	/// </summary>
	protected float _initialVolume = -1f;
	public float initialVolume
	{
		get { return _initialVolume; }
		set { _initialVolume = value; }
	}
	
	protected bool _muteSetting = true;
	public bool muteSetting
	{
		get {	return _muteSetting; }
	}
	
	protected float _volumeSetting = -1f;
	protected float volumeSetting
	{
		get {	return _volumeSetting; }
		set { _volumeSetting = value; }
	}
	
	protected float _initialPitch = -1f;
	public float initialPitch
	{
		get { return _initialPitch; }
		set { _initialPitch = value; }
	}

    private void Awake()
    {
        if( null == audio ) return;

        audio.playOnAwake = false;
		
		if( _initialVolume < 0f )
        	_initialVolume = audio.volume;

		if( _initialPitch < 0f )
        	_initialPitch = audio.pitch;
		
		// The source starts disabled. OnEnable and Update turn it on only when its category is not
		// muted.
		audio.enabled = false;

		Railrider rr = Railrider.Instance;
		if( null == rr ) return;
		
		switch( audioType )
		{
			case AudioType.Effect:
			case AudioType.Env:
				_muteSetting = rr.sfxMute;
				break;
			case AudioType.Music:
				_muteSetting = rr.musicMute;
				break;
			case AudioType.VO:
				_muteSetting = rr.voMute;
				break;
			default:
				break;
		}
    }

    private void OnEnable()
    {
		if( audio.playOnAwake )
			audio.playOnAwake = false;
		
		if( _initialVolume < 0f )
        	_initialVolume = audio.volume;

		if( _initialPitch < 0f )
        	_initialPitch = audio.pitch;
		
		Railrider rr = Railrider.Instance;
		if( null == rr ) return;

		switch( audioType )
		{
			case AudioType.Effect:
			case AudioType.Env:
				_muteSetting = rr.sfxMute;
				break;
			case AudioType.Music:
				_muteSetting = rr.musicMute;
				break;
			case AudioType.VO:
				_muteSetting = rr.voMute;
				break;
			default:
				break;
		}

		// Skips enabling and playing unless a falling guide exists, the game is in startup, or a
		// menu or shop is open while no level is loading.
		if( null == rr.fallingGuide && !rr.isInStartup && (!rr.isInMenu || rr.isLoadingLevel) && (!rr.isInShop || rr.isLoadingLevel) ) return;
		
		if( null == audio || !Application.isPlaying || rr.isLoadingLevel ) return;
		
		TryEnableSound();
		
        if (playOnAwake)
            PlayAudio(rr);
    }
	
	private void OnDisable()
	{
		if (null != audio)
		{
			StopAudio();
			audio.enabled = false;
		}
	}
	
    private void Update()
    {
        Railrider rr = Railrider.Instance;
        if( null == rr || null == audio || !Application.isPlaying || isBeingFaded ) return;
        if( audio.isPlaying )
        {
			UpdateVolumeSetting(rr);
            // Example: an authored volume of 0.8 with sfxVolume 50 gives 0.8 * 0.5 = 0.4. While
            // dialogue is active it gives about 0.133.
            float updateVolume = _initialVolume * volumeSetting;

            if (!Mathf.Approximately(audio.volume, updateVolume))
            {
                audio.volume = updateVolume;
            }
			
			// Music and voice keep their authored pitch. Other sounds slow down and speed up with
			// Time.timeScale unless ignoreTimeScale is set.
			if( !ignoreTimeScale && audioType != AudioType.Music && audioType != AudioType.VO )
			{
				float updatePitch = _initialPitch * Time.timeScale;
	            if( !Mathf.Approximately(audio.pitch, updatePitch) )
	            {
	                audio.pitch = updatePitch;
	            }
			}
        }
		
		switch( audioType )
		{
			case AudioType.Effect:
			case AudioType.Env:
				_muteSetting = rr.sfxMute;
				break;
			case AudioType.Music:
				_muteSetting = rr.musicMute;
				break;
			case AudioType.VO:
				_muteSetting = rr.voMute;
				break;
			default:
				break;
		}
		
		// Unmuting re-enables the source, and restarts it only when playOnUnmute is set.
		if(_muteSetting)
		{
			if( audio.enabled )
			{
				audio.enabled = false;
			}
		}
		else if( !audio.enabled )
		{
			audio.enabled = true;
			if (playOnUnmute)
	            PlayAudio(rr);
		}
    }
	
	public void PlayAudio(Railrider _rr)
	{
		PlayAudio(_rr, -1);
	}

	public void PlayAudio(Railrider _rr, float fadeInTime)
	{
		// Does nothing if the source is disabled (muted) or already playing, so repeated calls
		// don't restart the clip.
		if(null == audio || !audio.enabled || audio.isPlaying || null == _rr) return;
		
		switch(audioType)
		{
			case AudioType.Music:
				if(null != activeMusicController)
					activeMusicController.StopAudio();
				
				activeMusicController = this;
				break;
			
			case AudioType.Env:
				if(null != activeEnvController)
					activeEnvController.StopAudio();
				
				activeEnvController = this;
				break;
		}
		
		if( !ignoreTimeScale && audioType != AudioType.Music && audioType != AudioType.VO )
			audio.pitch = _initialPitch * Time.timeScale;
		
		UpdateVolumeSetting(_rr);
		float updateVolume = _initialVolume * volumeSetting;
		
		// A negative fade time plays at the full set volume right away. Otherwise the source
		// starts at zero volume and the audio.Play coroutine is given fadeInTime and the target
		// volume.
		if(fadeInTime < 0.0f){
			audio.volume = updateVolume;
			audio.Play();
		} else {
			audio.volume = 0.0f;
			StartCoroutine(audio.Play(fadeInTime, updateVolume));
		}
	}
	
	public void StopAudio(){
		StopAudio(-1f);
	}
	
	public void StopAudio(float fadeOutTime){
		
		if(null == audio || !audio.isPlaying) return;
		
		switch(audioType){
			
			case AudioType.Music:
				if(this == activeMusicController)
					activeMusicController = null;
				break;
			
			case AudioType.Env:
				if(this == activeEnvController)
					activeEnvController = null;
				break;
		}
		
		if(fadeOutTime < 0.0f)
			audio.Stop();
		else
			StartCoroutine(audio.Stop(fadeOutTime));
	}
	
	private void UpdateVolumeSetting(Railrider _rr)
	{
		if( null == _rr )
			return;

		bool isInDialogue;
		// Dialogue counts as active when the dialogue controller's CurrentASC object is active and
		// it has a CurrentSource. Effects, ambience and music then drop to a third of their
		// setting.
		if( null != _rr.dialogueController &&
			null != _rr.dialogueController.CurrentASC &&
			_rr.dialogueController.CurrentASC.gameObject.active &&
			null != _rr.dialogueController.CurrentSource )
			isInDialogue = true;
		else
			isInDialogue = false;

		//apply user-set volume
		switch( audioType )
		{
			case AudioType.Effect:
			case AudioType.Env:
				volumeSetting = 0.01f * _rr.sfxVolume * (isInDialogue ? .333f : 1f);
				break;
			case AudioType.Music:
				volumeSetting = 0.01f * _rr.musicVolume * (isInDialogue ? .333f : 1f);
				break;
			case AudioType.VO:
				// Voice volume is not lowered for dialogue.
				volumeSetting = 0.01f * _rr.voVolume;
				break;
			default:
				break;
		}
	}
	
	public void TryEnableSound()
	{
		if( muteSetting )
		{
			audio.enabled = false;
		}
		else
		{
			audio.enabled = true;
		}
	}
	
}
