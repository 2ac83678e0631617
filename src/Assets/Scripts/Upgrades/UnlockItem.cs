using UnityEngine;

[System.Serializable]
public class UnlockItem : UnlockBase {
	// This is the id defined in the UNLOCKS enums (Constants.cs)
	public UNLOCKS id;
	public UNLOCKS dependantID;

	public CATEGORY shopCategory;

	public CURRENCY_TYPE currencyType;

	public int coinCost;

	// Is the player currently unlocked
	public bool isUnlocked;

	// is this unlock visible on the shop menu
	public bool isHidden = false;

	// Item information
	public string sDescription;
	public string sName;
	public string styleName;
	public GUIStyle iconStyle;

	// This is the index into the Store Page Table in the UpgradesPage
	public int shopContentIndex;


	public UNLOCKS linkedUnlock;

	public float unlockDuration;
	public float unlockRecharge;

	public UnlockItem(string name, UNLOCKS unlockID, int cost, string description, string iconTex) {
		id = unlockID;
		coinCost = cost;
		sDescription = description;
		styleName = iconTex;
		sName = name;
		
		// A cost of -1 makes the item unlocked from the start. This goes through the setter, so it
		// also writes prefs and may log an event during construction.
		if(cost == -1)
		{
			unlocked = true;
		}
	}

	public bool unlocked {
		get {
			return isUnlocked;
		}
		set {
			// The unlock state is stored under the enum name as 1 or 0 on every set. The event
			// fires only on a change from locked to unlocked, so setting true again does not log
			// twice.
			bool wasPurchased = isUnlocked;
			isUnlocked = value;
			FastPlayerPrefs.SetInt(id.ToString(), value ? 1 : 0);
			if (value && value != wasPurchased) {
				LogEventPlayerSegment();
			}
		}
	}


	public override UNLOCKTYPE GetUnlockType() {
		return UNLOCKTYPE.ONE_TIME_PURCHASE;
	}

	public override void LogEventPlayerSegment() {
		
		// Only these three ids produce an event; every other id logs nothing.
		string eventName = null;
		switch (id) {
		case UNLOCKS.Purchase_Coin_Doubler:
			eventName = "Player Segment - Unlock - Coin Doubler";
			break;
		case UNLOCKS.Purchase_Orb_Doubler:
			eventName = "Player Segment - Unlock - Orb Doubler";
			break;
		case UNLOCKS.Health_BarRegen:
			eventName = "Player Segment - Unlock - Health Regenerator";
			break;
		default:
			break;
		}
		if (!string.IsNullOrEmpty(eventName)) {
			FlurryBinding.logEvent(eventName, false);
		}
	}
};
