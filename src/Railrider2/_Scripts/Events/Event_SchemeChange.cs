using UnityEngine;

/// <summary>
/// Applies fog, material and player colour schemes, either snapped at once or blended across the
/// interpBegin..interpEnd window; only one smooth change drives the blend at a time.
/// </summary>
public class Event_SchemeChange : StageEvent
{
	public bool initialScheme;
    public Camera specificCamera;
    public FogChange[] fogChanges;
    public MatChange[] matChanges;
	public PlayerChange[] playerChanges;
    public bool smoothTransition = true;

    /// <summary>
    /// Static, so shared by every scheme change in the scene; UpdateEvent blends only for the
    /// instance held here.
    /// </summary>
    public static Event_SchemeChange activeSmoothSchemeChange = null;
	
    void OnEnable()
    {
        // Only events bound to a specific camera apply themselves when enabled.
        if (null != specificCamera)
        {
            // Claiming the slot must come before TriggerEvent(1): with smoothTransition set,
            // TriggerEvent returns early unless this instance holds activeSmoothSchemeChange.
            if (smoothTransition)
            {
                // save that we're in the smooth transition mode so that other events (falling objects, level up, etc) don't try to also attempt smooth transitions of their own
                activeSmoothSchemeChange = this;
            }

            // be sure to trigger the event with an alt=1 so that we force an instant set of the parameters (Event_SchemeChange::TriggerEvent())
            TriggerEvent( 1 );
        }
    }

	void Awake()
	{
		ReadyScreen.Event_ReadyScreenEnabled += EventResponse_ReadyScreenEnabled;
		ReadyScreen.Event_ReadyScreenDisabled += EventResponse_ReadyScreenDisabled;
		Railrider.onStartLevelEvent += onStartLevelEvent;
	}
	
	void OnDestroy()
	{
		ReadyScreen.Event_ReadyScreenEnabled -= EventResponse_ReadyScreenEnabled;
		ReadyScreen.Event_ReadyScreenDisabled -= EventResponse_ReadyScreenDisabled;
		Railrider.onStartLevelEvent -= onStartLevelEvent;
	}
	
	void EventResponse_ReadyScreenEnabled()
	{
	}
	
	void EventResponse_ReadyScreenDisabled()
	{
		// ready screen is turning off, should we restore the initial scheme?
		// be sure we're not in the shop or the menu

        if ( Railrider.Instance &&
             !Railrider.Instance.isInShop &&
             !Railrider.Instance.isInMenu &&
             !Railrider.Instance.isInCredits)
        {
			RestoreInitialScheme();
		}
	}

    void onStartLevelEvent()
    {
		// if we're not returning from ready mode, that means we're starting a brand new run

        Railrider rr = Railrider.Instance;
        // A missing Railrider instance is treated as a brand new run as well.
        if (null == rr || !rr.isInReadyMode)
        {
			RestoreInitialScheme();
		}
    }
	
	void RestoreInitialScheme()
	{
        // Only the event flagged as the initial scheme restores anything; other instances ignore
        // the ready screen and level start.
        if (initialScheme)
        {
            Debug.Log( "Event_SchemeChange::EventResponse_ReadyScreenEnabled() - Attempting restore the scheme via ready screen event" );

            if (smoothTransition)
            {
                // save that we're in the smooth transition mode so that other events (falling objects, level up, etc) don't try to also attempt smooth transitions of their own
                activeSmoothSchemeChange = this;
            }

			// resume our current scheme

            // be sure to trigger the event with an alt=1 so that we force an instant set of the parameters (Event_SchemeChange::TriggerEvent())
            TriggerEvent( 1 );
        }
	}

    public override void Init( FallingGuide _fg )
    {
        base.Init( _fg );

        if (initialScheme)
        {
            if (smoothTransition)
            {
                // save that we're in the smooth transition mode so that other events (falling objects, level up, etc) don't try to also attempt smooth transitions of their own
                activeSmoothSchemeChange = this;
            }

            // be sure to trigger the event with an alt=1 so that we force an instant set of the parameters (Event_SchemeChange::TriggerEvent())
            TriggerEvent( 1 );

			// extend our interpTimes since we're snapping to the new values immediately
			
			interpBegin += _fg.length * Mathf.Max(1, cyclesTillRepeat);
			// Both ends move by the guide length times the repeat count, with zero or negative
			// counts treated as 1; e.g. length 40 and cyclesTillRepeat 3 push both ends forward by
			// 120.
			interpEnd   += _fg.length * Mathf.Max(1, cyclesTillRepeat);
        }
    }
	
	public override void UpdateEvent( double t )
	{
        // if we're not smoothly transitioning, or we're not the active smooth transition, or we're in a splosion, then go ahead and return
        if (!smoothTransition || this != activeSmoothSchemeChange || null != SplosionScene.current)
        {
            // During a splosion the colours hold wherever the last update left them.
            return;
        }

        // calculate where our current time is, between our parameters’ start and end interval

        float delta = (float)((t - interpBegin) / (interpEnd - interpBegin));

        // now set the fog params according to where we are in the interval

        foreach (FogChange fog in fogChanges)
        {
            // delta is 0 at interpBegin and 1 at interpEnd and is not clamped here; e.g. begin 10,
            // end 14, t 11 gives 0.25. Every fog entry writes the same global RenderSettings, so
            // the last entry wins.
            RenderSettings.fogColor = MathS.ColorLerp(fog.InitialColor, fog.color, delta);
            RenderSettings.fogDensity = MathS.Lerp(fog.InitialDensity, fog.density, delta);
            RenderSettings.fogStartDistance = MathS.Lerp(fog.InitialStartDistance, fog.startDistance, delta);
            RenderSettings.fogEndDistance = MathS.Lerp(fog.InitialEndDistance, fog.endDistance, delta);

            // The background tracks the fog colour; without a specific camera the main camera is
            // used when there is one.
            if (null == specificCamera)
            {
                if (null != Camera.mainCamera)
                {
                    Camera.mainCamera.backgroundColor = RenderSettings.fogColor;
                }
            }
            else
            {
                specificCamera.backgroundColor = RenderSettings.fogColor;
            }
        }

        // now set the mat params according to where we are in the interval

        foreach (MatChange mat in matChanges)
        {
            if (null != mat.material)
            {
                mat.material.SetColor("_Color", MathS.ColorLerp(mat.InitialMainColor, mat.mainColor, delta));
                mat.material.SetColor("_FogNearC", MathS.ColorLerp(mat.InitialFogNearColor, mat.fogNearColor, delta));
                mat.material.SetFloat("_FogNear", MathS.Lerp(mat.InitialFogNearDistance, mat.fogNearDistance, delta));
                mat.material.SetFloat("_FogMid", MathS.Lerp(mat.InitialFogMidDistance, mat.fogMidDistance, delta));
            }
        }

        // now set the player params according to where we are in the interval

		Railrider rr = Railrider.Instance;
		if( null != rr && (playerChanges != null && playerChanges.Length > 0) )
		{
			foreach( PlayerChange pc in playerChanges )
			{
				// The main colour is set only when the player material has the illumination colour
				// property; the reflect colour is set regardless.
				if( rr.modComp.customMat.HasProperty( rr.modComp.matIllumColorPropertyName ) )
				{
					rr.modComp.SetMatMainColor( MathS.ColorLerp(pc.InitialMainColor, pc.mainColor, delta) );
				}
				rr.modComp.SetMatReflectColor( MathS.ColorLerp(pc.InitialReflectColor, pc.reflectColor, delta) );
			}
		}
	}

    /// <summary>
    /// Non-smooth events and alt 1 snap straight to the target values; any other smooth trigger
    /// captures the current values as start points for UpdateEvent to blend from.
    /// </summary>
    public override void TriggerEvent( int alt )
	{
        base.TriggerEvent(alt);
		
		// if we're not doing excellent color schemes (e.g. smoothly interpolated), or we're in "start over" mode (e.g. after ready mode),
		// then this color change event is to be respected and instantly applied

		if (!smoothTransition || alt == 1)  // 1==trigger smooth schemes interrupt event to force-complete early
		{
			// if we're in smooth transition mode, then be sure we're the active smooth color scheme. otherwise we get interrupted
			if (smoothTransition && this != activeSmoothSchemeChange)
			{
				return;
			}
			
			// clear active smooth scheme to signify that new values should be applied via update() and not daisy chained anymore
			activeSmoothSchemeChange = null;
		
			// With the slot cleared, UpdateEvent does nothing until another smooth trigger claims
			// it.
			foreach( FogChange fog in fogChanges )
			{
				// first we turn on fog
				RenderSettings.fog = fog.enableFog;
		        // Linear mode is forced, so the start and end distances shape the fog and the
		        // stored density has no visible effect.
		        RenderSettings.fogMode = FogMode.Linear;

		        // now set the initial values
		        RenderSettings.fogColor = fog.color;
		        RenderSettings.fogDensity = fog.density;
		        RenderSettings.fogStartDistance = fog.startDistance;
		        RenderSettings.fogEndDistance = fog.endDistance;

		        if (null == specificCamera)
		        {
			        if (null != Camera.mainCamera)
			        {
				        // this isn't right...
				        // we don't want to set a full background color, we want to set the bg to the end of the fog
				        Camera.mainCamera.backgroundColor = RenderSettings.fogColor;
			        }
		        }
		        else
		        {
			        specificCamera.backgroundColor = RenderSettings.fogColor;		
		        }				
			}
			
			// now vary the mats
			foreach( MatChange mat in matChanges )
			{
				if( null != mat.material )
				{
					mat.material.SetColor( "_Color", mat.mainColor );
					mat.material.SetColor( "_FogNearC", mat.fogNearColor );
					mat.material.SetFloat( "_FogNear", mat.fogNearDistance );
					mat.material.SetFloat( "_FogMid", mat.fogMidDistance );					
				}
			}
			
			Railrider rr = Railrider.Instance;
			if( null != rr && (playerChanges != null && playerChanges.Length > 0) )
			{
				foreach( PlayerChange pc in playerChanges )
				{
					if( rr.modComp.customMat.HasProperty( rr.modComp.matIllumColorPropertyName ) )
					{
						rr.modComp.SetMatMainColor( pc.mainColor );
					}
					rr.modComp.SetMatReflectColor( pc.reflectColor );
				}
			}			
		}
        else // we start the snapping again, so now store initial values for smooth transition at end of interval
		{
			// if we aren't the active smooth scheme change, set ourselves to be the active smooth scheme change now

			if (this != activeSmoothSchemeChange)
			{
				// Taking the slot here stops any other smooth change that is mid-blend, since its
				// UpdateEvent now returns early.
				activeSmoothSchemeChange = this;
			}
			
		    // Start points are read from the live settings, so a blend begins wherever the
		    // previous one left off.
		    foreach (FogChange fog in fogChanges)
            {
				RenderSettings.fog = fog.enableFog;
		        RenderSettings.fogMode = FogMode.Linear;

		        // store current value of the fog settings as the starting point of our color transition
		        fog.InitialColor = RenderSettings.fogColor;
                fog.InitialDensity = RenderSettings.fogDensity;
                fog.InitialStartDistance = RenderSettings.fogStartDistance;
                fog.InitialEndDistance = RenderSettings.fogEndDistance;
			}

            foreach (MatChange mat in matChanges)
            {
                if (null != mat.material)
				{
					mat.InitialMainColor = mat.material.GetColor("_Color");
					mat.InitialFogNearColor = mat.material.GetColor("_FogNearC");
					mat.InitialFogNearDistance = mat.material.GetFloat("_FogNear");
					mat.InitialFogMidDistance = mat.material.GetFloat("_FogMid");
				}
			}

			Railrider rr = Railrider.Instance;
			if( null != rr && (playerChanges != null && playerChanges.Length > 0) )
			{
				foreach( PlayerChange pc in playerChanges )
				{
					// Every entry captures the same current player colours.
					pc.InitialMainColor = rr.modComp.matMainColor;
					pc.InitialReflectColor = rr.modComp.matReflectColor;
				}
			}			
		}
	}
	
	public override void SetActive( bool value, double lengthToAdd )
	{
		base.SetActive( value, lengthToAdd);
		
		// if we detected that we were no longer active, check to see if we were currently reserved as the active smooth transition event
		// clear this, since our event has completed, or been otherwise interrupted
		
		if (!value)
		{
		    // Deactivating a smooth change snaps to its targets so an interrupted blend still ends
		    // on the final values, but only while it holds the slot.
		    if (smoothTransition)
            {
                // restore the fog if this was the last in a series of scheme changes, aka, last in a scheme change with no interval
                TriggerEvent( 1 );
            }

			// Release the slot so no later UpdateEvent runs for an event that has ended.
			if (this == activeSmoothSchemeChange)
			{
				activeSmoothSchemeChange = null;
			}
		}
    }
}
