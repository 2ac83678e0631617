using UnityEngine;


public class Soundtrack : RailriderBase
{
	public AudioClip[] songs;
	int _songIndex;
	
	AudioSource _as;
	
	public override void Awake ()
	{
		base.Awake ();
		
        DontDestroyOnLoad(gameObject);
		
		_as = GetComponent<AudioSource> ();
	} // End Method: Awake
	
	public override void Start ()
	{
		base.Start ();
		
		Railrider app = Railrider.Instance;		

	} // End Method: Start
	
	// Update is called once per frame
	void Update ()
	{
		Railrider app = Railrider.Instance;
		
		// A new clip starts whenever nothing is playing and no level is loading. The index wraps,
		// so three songs play 0, 1, 2, 0.
		int numSongs = songs.Length;
		if (0 < numSongs)
		{
			if(null == app || false == app.isLoadingLevel)
			{
				if (false == _as.isPlaying)
				{
					_as.clip = songs [_songIndex];
					
					_as.Play ();
					
					_songIndex = (_songIndex + 1) % numSongs;
				} // End if
			}
		} // End if
	}
	
	/// <summary>
	/// Stopping the source lets Update start song 0 on the next frame.
	/// </summary>
	public void PlayFirstSong()
	{	
		_songIndex = 0;
		
		_as.Stop();
	}
	
} // End Class: Soundtrack
