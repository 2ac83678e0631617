/*
 * Wraps the TapjoyBinding and TapjoyManager calls for the game. Initialize starts the binding, and
 * GetTapPoints, ShowOfferWall and SpendCurrency send requests; results come back through
 * TapjoyManager's static events, which Awake subscribes to and OnDestroy unsubscribes from as the
 * same set. Four actions (fetching points, showing offers, handling received points and handling a
 * closed view) each have their own throttle timestamp based on Time.realtimeSinceStartup, which
 * keeps running while timeScale is zero. A closed view schedules a points refresh, and a positive
 * balance that arrives is passed on to the Railrider character component.
 */
using System.Collections;
using UnityEngine;

public class TapjoyHandler : MonoBehaviour {
    /// <summary>
    /// Each of these holds the realtimeSinceStartup time before which its action is ignored;
    /// whenever the action runs, its field moves 3.333 s ahead.
    /// </summary>
    private float _nextTimeToGetTapPoints = 0.0f;
    private float _nextTimeToReceiveTapPoints = 0.0f;
    private float _nextTimeToCareAboutViewClosed = 0.0f;
    private float _nextTimeToShowOffers = 0.0f;

    // Use this for initialization
    void Awake ()
    {
        // Keeps this object across scene loads, so the event subscriptions below stay live for the
        // whole session.
        DontDestroyOnLoad( this );

        // Starting at the current time lets the first call of each throttled action pass its
        // check.
        _nextTimeToGetTapPoints = Time.realtimeSinceStartup;
        _nextTimeToReceiveTapPoints = Time.realtimeSinceStartup;
        _nextTimeToCareAboutViewClosed = Time.realtimeSinceStartup;
        _nextTimeToShowOffers = Time.realtimeSinceStartup;

	    // These events are static, so each subscription here has a matching removal in OnDestroy;
	    // without it the manager would keep a reference to this destroyed component and call into
	    // it.
	    TapjoyManager.featuredAppDidLoadEvent                               += featuredAppDidLoadEvent;
		TapjoyManager.tapPointsReceivedEvent								+= tapPointsReceived;
		TapjoyManager.receiveTapPointsFailedEvent							+= receiveTapPointsFailed;
		TapjoyManager.tapPointsSpentEvent									+= tapPointsSpent;
		TapjoyManager.spendTapPointsFailedEvent								+= spendTapPointsFailed;
		TapjoyManager.videoAdBeganEvent										+= videoAdBeganEvent;
		TapjoyManager.videoAdClosedEvent									+= videoAdClosedEvent;
		TapjoyManager.viewClosedEvent                                       += viewClosedEvent;
		TapjoyManager.tappointsEarnedEvent									+= tappointsEarnedEvent;

        TapjoyManager.didReceiveAdEvent                                     += didReceiveAdEvent;
        TapjoyManager.didFailToReceiveAdEvent                               += didFailToReceiveAdEvent;
	}

    void OnDestroy()
    {
        TapjoyManager.featuredAppDidLoadEvent                               -= featuredAppDidLoadEvent;
		TapjoyManager.tapPointsReceivedEvent								-= tapPointsReceived;
		TapjoyManager.receiveTapPointsFailedEvent							-= receiveTapPointsFailed;
		TapjoyManager.tapPointsSpentEvent									-= tapPointsSpent;
		TapjoyManager.spendTapPointsFailedEvent								-= spendTapPointsFailed;
		TapjoyManager.videoAdBeganEvent										-= videoAdBeganEvent;
		TapjoyManager.videoAdClosedEvent									-= videoAdClosedEvent;
		TapjoyManager.viewClosedEvent                                       -= viewClosedEvent;
		TapjoyManager.tappointsEarnedEvent									-= tappointsEarnedEvent;

        TapjoyManager.didReceiveAdEvent                                     -= didReceiveAdEvent;
        TapjoyManager.didFailToReceiveAdEvent                               -= didFailToReceiveAdEvent;
    }

    public void Initialize( bool shouldBeLD )
    {
        TapjoyBinding.init( "YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY", /*enableLogging:*/true );
        // Caches no videos when shouldBeLD is true and five otherwise.
        TapjoyBinding.setVideoCacheCount( shouldBeLD ? 0 : 5 );
    }

    // Request Tapjoy for the users current TapPoint total
    public void GetTapPoints ()
    {
        // Throttle example: a call at t = 10.0 sets the next allowed time to 13.333, so a call at
        // 12.0 returns without a request and a call at 13.4 goes through.
        if( _nextTimeToGetTapPoints > Time.realtimeSinceStartup )
            return;

        _nextTimeToGetTapPoints = Time.realtimeSinceStartup + 3.333f;

		TapjoyBinding.getTapPoints();
    }

	// Display our Offer Wall
	public void ShowOfferWall() 
    {
        if( _nextTimeToShowOffers > Time.realtimeSinceStartup )
            return;

        _nextTimeToShowOffers = Time.realtimeSinceStartup + 3.333f;

		TapjoyBinding.showOffers();
	}

    public void SpendCurrency( int _spendAmount )
    {
        TapjoyBinding.spendTapPoints( _spendAmount );
    }

    #region tapjoy-delegates-and-handlers
    private void featuredAppDidLoadEvent( Hashtable obj )
    {
    }

    /// <summary>
	/// Called when tappoints received from the TappointManager
	/// </summary>
	/// <param name="totalPoints">Total points.</param>
	void tapPointsReceived( int totalPoints )
    {
        // Zero or negative balances are ignored, and a balance that arrives inside the 3.333 s
        // window is dropped, not queued.
        if( totalPoints <= 0 )
            return;

        if( _nextTimeToReceiveTapPoints > Time.realtimeSinceStartup )
            return;

        _nextTimeToReceiveTapPoints = Time.realtimeSinceStartup + 3.333f;

        var rr = Railrider.Instance;
        // Forwards only when both the Railrider singleton and its character component exist.
        if( null != rr && null != rr.charComp )
            rr.charComp.tapPointsReceived( totalPoints );
	}

	/// <summary>
	/// Called if the TappointManager could not read the tappoints
	/// </summary>
	void receiveTapPointsFailed()
    {
	}

	/// <summary>
	/// Called when tappoints have been spent
	/// </summary>
	/// <param name="totalPoints">Total points.</param>
	void tapPointsSpent( int totalPoints )
    {
	}

	/// <summary>
	/// Called if spending the tappoints failed
	/// </summary>
	void spendTapPointsFailed()
    {
	}

	/// <summary>
	/// Called when the available items are returned.
	/// </summary>
	/// <param name="totalItems">Total items.</param>
	void availableItemsReceived( int totalItems )
    {
	}

	/// <summary>
	/// Called if the Tapjoy class failed to get the items.
	/// </summary>
	void getAvailableItemsFailed()
    {
	}

	/// <summary>
	/// Called if the virtual good is downloaded.
	/// </summary>
	void virtualGoodDownloaded()
    {
	}

	void virtualGoodPurchased()
    {
	}

	void videoAdBeganEvent()
    {
	}

	void videoAdClosedEvent()
    {
	}

	void viewClosedEvent()
    {
        if( _nextTimeToCareAboutViewClosed > Time.realtimeSinceStartup )
            return;

        _nextTimeToCareAboutViewClosed = Time.realtimeSinceStartup + 3.333f;

        // Invoke finds the method by its string name, so renaming GetTapPoints breaks this without
        // a compile error; the refresh runs 1.667 s later and still passes through GetTapPoints'
        // own throttle.
        Invoke( "GetTapPoints", 1.667f );
	}

	void tappointsEarnedEvent( int tappoints )
    {
	}

    void didReceiveAdEvent()
    {
    }

    void didFailToReceiveAdEvent( string error )
    {
    }
    #endregion
}
