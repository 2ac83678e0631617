using System;
using UnityEngine;

/// <summary>
/// Survives scene loads so the AdColony callbacks wired in Initialize stay attached to a live
/// object.
/// </summary>
public class AdColonyHandler : MonoBehaviour {
	
	private int currency;
	private string currentZoneID;
	
	private void Awake() {
		DontDestroyOnLoad(this);
	}
	
	public void Initialize(bool shouldBeLD)
	{
		//YOU MUST FILL THIS IN WITH THE VALUES FROM THE ADCOLONY SITE
		string appID = "YOUR_ADCOLONY_APP_ID";
        string zoneID = "YOUR_ADCOLONY_ZONE_ID";
		
		//This will either grab the existing AdColony instance or create one if it needs to
		AdColony theAdInstance = FindObjectOfType(typeof(AdColony)) as AdColony;
		
		// Callbacks are hooked only when an AdColony object is found in the scene.
		if(theAdInstance){
			theAdInstance.OnVideoStarted = OnVideoStarted;
			theAdInstance.OnVideoFinished = OnVideoFinished;
			theAdInstance.OnV4VCResult = OnV4VCResult;
		}
		

        AdColony.Configure(
			"1.0", 		//Version of the Game
			appID, 		//ID of the App
			new string[] { zoneID }		//These are the ad zones for this app
		);
		
		// ForceVideoAd queries this zone, so Initialize must run before it.
		currentZoneID = zoneID;
		currency = 0;
	}
	
	public void ForceVideoAd()
	{
		// A rewarded V4VC video is preferred; a plain video is the fallback.
		if (AdColony.IsV4VCAvailable(currentZoneID)) 
		{
			if (!AdColony.IsVideoAvailable(currentZoneID))
			{
				//This is a bad situatuion. We can recieve points for a video but no video to show!
			}
                    
			//If v4vc is available show it
			AdColony.ShowV4VC(true, currentZoneID);
		}
		else if(AdColony.IsVideoAvailable(currentZoneID)) 
		{
			//Else just show a regular ad video
			AdColony.ShowVideoAd(currentZoneID); 
			
			Railrider rr = Railrider.Instance;
            if(rr) 
				rr.StartCoroutine(rr.displayMessage("Video currently Unavailable...", 2.5f));
            
		}
		else{
			//Nothing is available
			Railrider rr = Railrider.Instance;
            if(rr)
				rr.StartCoroutine(rr.displayMessage("Video currently Unavailable...", 2.5f));
		}
	}
	
	void OnVideoStarted()
	{
	}
	
    void OnVideoFinished()
    {
    }
	
    void OnV4VCResult(bool success, string name, int amount)
    {
        if (success)
        {
			// Only successful rewarded views credit points, and the character receives the same
			// amount.
			currency += amount;
			
			Railrider rr = Railrider.Instance;
			
			if(null != rr && null != rr.charComp) {
				rr.charComp.AdColonyPointsReceived(amount);
			}
        }
    }
	
}
