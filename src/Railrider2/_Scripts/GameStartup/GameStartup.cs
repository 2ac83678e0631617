using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Steps through the startup panels, then moves through an empty level to the default level while
/// the loading screen UI survives.
/// </summary>
public class GameStartup : MonoBehaviour
{
    public GameObject uiRootObj;
    public UIPanel loadingScreenPanel;
    public AudioSettingsController startupMusic;
    public GameStartPanel[] displayOrder;
    private float currentDisplayDuration;
    private int currentDisplay;
    private bool introComplete;
	private Vector2 nativeResolution = Vector2.one;
	private Vector3 resolutionScale = Vector3.one;

    private bool skipByUser;
	
    void Awake()
    {
        // Without the Railrider singleton, the load_startup level is loaded instead.
        if (null == Railrider.Instance)
        {
            Application.LoadLevel("load_startup");
        }
    }

    // Use this for initialization
    void Start()
    {
        if ( null != startupMusic )
        { 
			startupMusic.gameObject.ActivateRecursively();
		}
		
        // Display first panel
        if (currentDisplay < displayOrder.Length)
        {
            // An already active panel keeps a duration of 0, so Update advances past it on the
            // next frame once loading has finished.
            if (null != displayOrder[currentDisplay] &&
                !displayOrder[currentDisplay].gameObject.active)
            {
                displayOrder[currentDisplay].gameObject.ActivateRecursively();
                currentDisplayDuration = displayOrder[currentDisplay].displayTime;
            }
        }
        else
        {
            // if somehow we don't have anything in the display order collection
            StartCoroutine(LoadLevel());
        }
    }

    /*** Private Methods ***/

    private IEnumerator LoadLevel()
    {
		// Set first so Update stops calling onSkip once loading has begun.
		introComplete = true;
		
        Railrider _rr = Railrider.Instance;
		if( null != _rr )
        {
			_rr.isInStartup = false;
            _rr.isLoadingLevel = true;
        }

        // Keeps this object, and the coroutine it runs, alive through the level loads below.
        DontDestroyOnLoad(gameObject);

        if (null != loadingScreenPanel)
        {
            // make sure our loading screen panel is enabled in case it was turned off elsewhere in the game flow
            loadingScreenPanel.enabled = true;

            // if there's at least one ui root, be sure it's also protected through the level transition
            if (UIRoot.list.Count > 0 && null != uiRootObj)
            {
                DontDestroyOnLoad(uiRootObj);

                List<Transform> rootChildrenToDestroy = new List<Transform>();

                // as it stands, we're keeping the root ui object, but destroying all its children except for the loading screen panel
                // eventually when we show the start screen, via its animations, it can show up
                if (uiRootObj.transform.childCount > 0)
                {
                    // Only the children of the root's first child are scanned; the loading panel
                    // and its parent are kept.
                    foreach (Transform child in uiRootObj.transform.GetChild(0))
                    {
                        if (child != loadingScreenPanel.transform.parent && child != loadingScreenPanel.transform)
                        {
                            rootChildrenToDestroy.Add(child);
                        }
                    }
                }

                // destroy all the children not tagged to be operated on
                foreach (Transform childToDestroy in rootChildrenToDestroy)
                {
                    Destroy(childToDestroy.gameObject);
                }
            }
        }

        // wait for a blank level to load
        yield return Application.LoadLevelAsync("empty");
        // Waits out any load frames still pending after the async operation returns.
        while (Application.isLoadingLevel)
        {
            yield return null;
        }

        // Unloading while the empty level is current frees the previous scene's assets before the
        // default level loads.
        yield return Resources.UnloadUnusedAssets();
        yield return new WaitForSeconds(0.5f);

        bool shouldAskToConnectWithFacebook = FastPlayerPrefs.GetBool("shouldAskToConnectWithFacebook", true);
        if (shouldAskToConnectWithFacebook)
        {
            if (!Railrider.isFacebookLoggedIn)
            {
                _rr.AskToConnectWithFacebook();
                yield return new WaitForSeconds(0.5f);
            }
            else
            { 
                // Once logged in, the prompt flag is switched off and saved.
                FastPlayerPrefs.SetBool("shouldAskToConnectWithFacebook", false);
                FastPlayerPrefs.Save();
            }
        }

        EtceteraBinding.setUrbanAirshipCredentials("YOUR_URBAN_AIRSHIP_APP_KEY", "YOUR_URBAN_AIRSHIP_APP_SECRET");
        EtceteraBinding.registerForRemoteNotifcations(P31RemoteNotificationType.Alert | P31RemoteNotificationType.Badge | P31RemoteNotificationType.Sound);
        yield return new WaitForSeconds(0.5f);

        // load the default level
        yield return Application.LoadLevelAsync("load_default");
        while (Application.isLoadingLevel)
        {
            yield return null;
        }

        // Destroy takes effect at the end of the frame, so the delayed UI root destroy below still
        // runs.
        Destroy(gameObject);

        // destroy the ui root object after one frame since the ready screen might have stuff on it (reticule, etc)
        if (null != uiRootObj)
        {
            // The second argument is in seconds, so the UI root stays for one more second.
            Destroy(uiRootObj.gameObject, 1.0f);
        }
    }
	
	/// <summary>
	/// onSkip repeats these guards because TapToSkip calls it directly.
	/// </summary>
	void Update()
    {
		// if we're loading the level, don't advance beyond this screen yet (in case loading lags)
        if (null != Railrider.Instance && Railrider.Instance.isLoadingRailrider)
        {
			return;
		}

        if (null != loadingScreenPanel && loadingScreenPanel.enabled)
        {
            // if our loading screen is still showing, stop here to let the main level initialize
            return;
        }

        // Count down the current display's duration
        float deltaTime = Time.deltaTime;
        currentDisplayDuration -= deltaTime;

        // introComplete stops further advancing once LoadLevel has started.
        if (currentDisplayDuration <= 0f && !introComplete)
        {
            // Go to the next display
            onSkip();
        }
    }

    /*** Event Handlers ***/

    void onSkip()
	{
		// if we're loading the level, don't advance beyond this screen yet (in case loading lags)
        if (null != Railrider.Instance && Railrider.Instance.isLoadingRailrider)
        {
			return;
		}

        if (null != loadingScreenPanel && loadingScreenPanel.enabled)
        {
            // if our loading screen is still showing, stop here to let the main level initialize
            return;
        }

        if (currentDisplay >= displayOrder.Length)
        {
            return;
        }

		if( null != displayOrder[currentDisplay] )
		{
        	displayOrder[currentDisplay].gameObject.DeactivateRecursively();
		}
        
        currentDisplay++;

        if (currentDisplay < displayOrder.Length)
        {
            // A user skip that lands in the last three panels goes straight to loading; e.g. with
            // 8 panels, landing on index 5, 6 or 7 loads the level. Timed advances show every
            // panel.
            if (!skipByUser || currentDisplay < displayOrder.Length - 3)
            {
                if (null != displayOrder[currentDisplay])
                {
                    displayOrder[currentDisplay].gameObject.ActivateRecursively();
                    currentDisplayDuration = displayOrder[currentDisplay].displayTime;
                }
            }
            else
            {
                Railrider rr = Railrider.Instance;
                if (null != rr)
                {
                    // Marks the cutscene as watched so TapToSkip accepts taps afterwards.
                    rr.hasWatchedCutscene = true;
                }
                StartCoroutine(LoadLevel());
            }
        }
        else
        {
            // load main menu
            Railrider rr = Railrider.Instance;
            if (null != rr)
            {
                rr.hasWatchedCutscene = true;
            }
            StartCoroutine(LoadLevel());
        }
        // Reset so the next timed advance is not treated as a user skip.
        skipByUser = false;
    }

    /// <summary>
    /// Taps are ignored until the cutscene has been watched; with no Railrider instance the tap is
    /// accepted.
    /// </summary>
    private void TapToSkip( GameObject sender )
    {
        Railrider rr = Railrider.Instance;
        if( null != rr && !rr.hasWatchedCutscene )
        {
            return;
        }
        skipByUser = true;
        onSkip();
    }
}
