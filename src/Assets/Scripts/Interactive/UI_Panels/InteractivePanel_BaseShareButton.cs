/*
 * Base for panels that can open the share screen and step aside while it is shown. Awake
 * subscribes to InteractiveShareScreen's static opened, post-screenshot and closed events, and
 * OnDestroy unsubscribes. When the share screen opens, the panel disables the colliders of its
 * active children and may deactivate itself, setting a flag. When it closes, the panel re-enables
 * those colliders and reactivates itself only if that flag is set. Both open and close are logged
 * to Flurry under the panel's name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InteractivePanel_BaseShareButton : MonoBehaviour {
	public GameObject shareButton;
	
	public bool tryAutoDeactivateOnOpenedShareScreenEvent = true;
	public bool tryAutoDeactivateOnPostScreenshotShareScreenEvent = true;
	public bool tryAutoActivateOnClosedShareScreenEvent = true;
	
	protected bool _shouldActivateOnClosedShareScreenEvent = false;
	public bool shouldActivateOnClosedShareScreenEvent { get { return _shouldActivateOnClosedShareScreenEvent ; } }
	
	List<Collider> _managedColliders = new List<Collider>();
	
	#region Unity lifecycle
	
	protected virtual void Awake () {
		// These subscriptions are removed only in OnDestroy, so a panel that has been deactivated
		// still hears the closed event and can reactivate itself.
		InteractiveShareScreen.onOpenedShareScreenEvent += onOpenedShareScreenEvent;
		InteractiveShareScreen.onPostScreenshotShareScreenEvent += onPostScreenshotShareScreenEvent;
		InteractiveShareScreen.onClosedShareScreenEvent += onClosedShareScreenEvent;
		
		if ( null != shareButton ) {
			UIEventListener.Get( shareButton ).onClick += TappedShareButton;
		}
	}
	
	protected virtual void Start () {
	}
	
	protected virtual void OnDestroy () {
		InteractiveShareScreen.onOpenedShareScreenEvent -= onOpenedShareScreenEvent;
		InteractiveShareScreen.onPostScreenshotShareScreenEvent -= onPostScreenshotShareScreenEvent;
		InteractiveShareScreen.onClosedShareScreenEvent -= onClosedShareScreenEvent;
		
		if ( null != shareButton ) {
			UIEventListener.Get( shareButton ).onClick -= TappedShareButton;
		}
	}
	
	protected virtual void OnEnable () {
		// Reactivation, including by TryAutoActivate, clears the flag, so a later close event does
		// not act on a stale request.
		_shouldActivateOnClosedShareScreenEvent = false;
	}
	
	protected virtual void OnDisable () {
	}
	
	#endregion
	
	
	public virtual bool IsThisScreenActive () {
		return gameObject.active;
	}
	
	protected virtual void TappedShareButton ( GameObject sender ) {
		// Calls the More method on the current Android activity through Unity's UnityPlayer class.
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("More");
	}
	
	protected virtual IEnumerator TappedShareButtonCoroutine ( GameObject sender ) {
		//wait for the button to animate before doing anything
		yield return null;
		
		//make sure we're still enabled
		if ( !IsThisScreenActive() ) {
			yield break;
		}
		
		// If any link from Railrider.Instance to interactiveShareScreen is missing, the coroutine
		// ends without opening anything.
		Railrider _rr = Railrider.Instance;
		if ( null == _rr || null == _rr.camComp || null == _rr.camComp.interactiveShareScreen ) {
			yield break;
		}
		
		_rr.camComp.interactiveShareScreen.Open(this);
	}
	
	protected virtual void TryAutoActivate () {
		// Only restores panels that TryAutoDeactivate hid and that are still inactive.
		if ( _shouldActivateOnClosedShareScreenEvent && !IsThisScreenActive() ) {
			gameObject.ActivateRecursively();
		}
	}
	
	protected virtual void TryAutoDeactivate () {
		if ( IsThisScreenActive() ) {
			// Set before deactivating, because OnDisable leaves it alone and OnEnable is what
			// clears it.
			_shouldActivateOnClosedShareScreenEvent = true;
			gameObject.DeactivateRecursively();
		}
	}
	
	#region Notifications
	
	protected virtual void onOpenedShareScreenEvent () {
		if ( null != _managedColliders ) {
			// Cleared first so that a second open without a close does not list any collider
			// twice.
			_managedColliders.Clear();
			// Passing false collects only colliders on active objects. This must happen before
			// TryAutoDeactivate, because after deactivation nothing would be found.
			_managedColliders.AddRange( transform.GetComponentsInChildren<Collider>(false) );
			
			if ( null != _managedColliders ) {
				foreach ( Collider coll in _managedColliders ) {
					if ( null != coll ) {
						coll.enabled = false;
					}
				}
			}
		}
		
		if ( tryAutoDeactivateOnOpenedShareScreenEvent ) {
			TryAutoDeactivate();
		}
		
		Dictionary<string,string> parameters = new Dictionary<string,string>();
        // The GameObject name records which panel the share screen was opened from.
        parameters.Add("From", this.name);
		FlurryBinding.logEventWithParameters("Share Screen Opened", parameters, false);
	}
	
	protected virtual void onPostScreenshotShareScreenEvent () {
		if ( tryAutoDeactivateOnPostScreenshotShareScreenEvent ) {
			TryAutoDeactivate();
		}
	}
	
	protected virtual void onClosedShareScreenEvent () {
		if ( null != _managedColliders ) {
			foreach ( Collider coll in _managedColliders ) {
				if ( null != coll ) {
					coll.enabled = true;
				}
			}
			// Emptied so the next open starts a fresh list and these colliders are not touched
			// again.
			_managedColliders.Clear();
		}
		
		if ( tryAutoActivateOnClosedShareScreenEvent ) {
			TryAutoActivate();
		}
		
		Dictionary<string,string> parameters = new Dictionary<string,string>();
        parameters.Add("To", this.name);
		FlurryBinding.logEventWithParameters("Share Screen Closed", parameters, false);
	}
	
	#endregion
}
