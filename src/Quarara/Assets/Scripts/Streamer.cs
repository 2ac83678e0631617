/*
 * Registers itself as the Railrider's streamer in Awake when a Railrider exists, and again in
 * Start only if none is set by then.
 */
using UnityEngine;

/// <summary>
/// Class for spawning environment stuff
/// </summary>
public class Streamer : RailriderBase {
	
	public Streamer() : base() {
		
		
	}
	
	
	public virtual void InitStreamer() {
		
	}
	
	public override void Awake()
	{
		base.Awake();
	
	    Railrider r = Railrider.Instance;
		if( (bool)r )
			r.streamer = this;
	}

	
	public override void Start() {
		base.Start();
		
		Railrider r = Railrider.Instance;
		if( (bool)r && !(bool)r.streamer )
			r.streamer = this;
	}
	

}
