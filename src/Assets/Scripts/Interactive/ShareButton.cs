/*
 * Decides whether the reward for one share type can be claimed, grants it and keeps the reward
 * label and sprite in step. TryGiveReward adds coins or power orbs through Railrider, saves a
 * next-reward time 24 hours ahead in FastPlayerPrefs, then forces UpdateRewardStatus.
 * UpdateRewardStatus reads that saved time back and picks one of two looks. The claimable look
 * shows the amount at full alpha, left-pivoted at the label's original position. The waiting look
 * shows a countdown at half alpha with the sprite hidden, centred and shifted 10 units right.
 * TryInitialize records the original label position once, and both looks are placed from it.
 */
using System;
using UnityEngine;

[Serializable]
public class ShareButton {
	public Transform mainTransformer;
	public ShareType type;
	public UILabel rewardLabel;
	public UISprite rewardSprite;
	public ShareRewardType rewardType;
	public int rewardAmount = 200;
	public bool isRewardActive = true;
	
	/// <summary>
	/// Captured once by TryInitialize; both looks start from this value, so the 10-unit shift of
	/// the waiting look never builds up.
	/// </summary>
	protected Vector3 _initialRewardLabelLocalPos = Vector3.zero;
	
	protected bool _wasInitialized = false;
	/// <summary>
	/// Earliest realtimeSinceStartup at which an unforced UpdateRewardStatus may run again.
	/// </summary>
	protected float _nextUpdateRewardStatusTime = 0;
	
	public void TryInitialize () {
		if ( _wasInitialized ) {
			return;
		}
		_wasInitialized = true;
		
		if ( null != rewardLabel ) {
			_initialRewardLabelLocalPos = rewardLabel.transform.localPosition;
		}
	}
	
	public string GetNextRewardTimeSaveKey () {
		// One key per ShareType, so each share type keeps its own cooldown.
		return "nextShareRewardTime_"+type.ToString();
	}
	
	public string GetNextRewardTimeSaveValue () {
		// Stored from UtcNow with no zone marker; UpdateRewardStatus parses it and subtracts it
		// from UtcNow, so both sides stay in UTC.
		DateTime date = DateTime.UtcNow;
		date = date.AddHours(24d);
		return date.ToString();
	}
	
	/// <summary>
	/// Returns false without saving a cooldown when the reward is not claimable or there is no
	/// Railrider instance.
	/// </summary>
	public bool TryGiveReward () {
		if ( !isRewardActive ) {
			return false;
		}
		
		Railrider _rr = Railrider.Instance;
		
		if ( null == _rr ) {
			return false;
		}
		
		switch ( rewardType ) {
			case ShareRewardType.Coin: {
				_rr.AddCoins(rewardAmount, "Share Reward", true, true, true);
			} break;
			case ShareRewardType.PowerOrb: {
				_rr.AddPowerOrbs(rewardAmount, "Share Reward", true, true, true);
			} break;
		}
		
		// A rewardType that matches neither case still reaches this point. Saving before the
		// forced refresh lets UpdateRewardStatus read the new time and switch to the countdown.
		FastPlayerPrefs.SetString( GetNextRewardTimeSaveKey(), GetNextRewardTimeSaveValue() );
		
		UpdateRewardStatus(true);
		
		return true;
	}
	
	public void UpdateRewardStatus ( bool forceUpdate ) {
		TryInitialize();
		
		// Missing widgets also make TryGiveReward refuse, because isRewardActive is left false.
		if ( null == rewardLabel || null == rewardSprite ) {
			Debug.LogWarning("[ShareButton::UpdateRewardStatus] null reward widget(s)");
			isRewardActive = false;
			return;
		}
		
		// A disabled label skips the refresh and leaves isRewardActive and the throttle as they
		// were.
		if ( !rewardLabel.enabled ) {
			return;
		}
		
		if ( !forceUpdate && _nextUpdateRewardStatusTime > Time.realtimeSinceStartup ) {
			return;
		}
		
		_nextUpdateRewardStatusTime = Time.realtimeSinceStartup + 0.01f;
		
		bool wasRewardActive = isRewardActive;
		string remainingTimeStr = null;
		double totalHours = -1;
		// Treated as claimable unless the checks below find the Default type or an unexpired saved
		// time; a missing or unparsable value leaves it claimable.
		isRewardActive = true;
		
		switch ( type ) {
			case ShareType.Default: {
				Debug.LogWarning("[ShareButton::UpdateRewardStatus] type is default");
				isRewardActive = false;
			} break;
			default: {
				DateTime nextRewardTime;
				if ( DateTime.TryParse( FastPlayerPrefs.GetString(GetNextRewardTimeSaveKey(),null), out nextRewardTime ) ) {
					TimeSpan remainingTime = nextRewardTime.Subtract( DateTime.UtcNow );
					totalHours = remainingTime.TotalHours;
					
					// 0.0001 hours is 0.36 seconds. With 90 minutes left the text is "1:30:00";
					// only the Hours component is shown, which covers the 24-hour cooldown.
					if ( totalHours >= 0.0001 ) {
						isRewardActive = false;
						remainingTimeStr = string.Format(
							"{0}:{1}:{2}",
							remainingTime.Hours.ToString(),
							remainingTime.Minutes.ToString("D2"),
							remainingTime.Seconds.ToString("D2")
						);
					}
				}
			} break;
		}
		
		if ( isRewardActive ) {
			rewardLabel.text = rewardAmount.ToString("N0");
			
			// The look is only restyled on a change of state or when forced; otherwise only the
			// text is refreshed.
			if ( forceUpdate || !wasRewardActive ) {
				rewardLabel.alpha = 1;
				rewardSprite.alpha = 1;
				
				if ( !rewardLabel.gameObject.active ) {
					rewardLabel.gameObject.ActivateRecursively();
				}
				
				if ( !rewardSprite.gameObject.active ) {
					rewardSprite.gameObject.ActivateRecursively();
				}
				
				rewardLabel.pivot = UIWidget.Pivot.Left;
				Vector3 rewardLocalPos = _initialRewardLabelLocalPos;
				rewardLabel.transform.localPosition = rewardLocalPos;
			}
		}
		else {
			// Here totalHours is still -1 only for the Default type, which shows "n/a".
			if ( totalHours < -0.1 ) {
				rewardLabel.text = "n/a";
			}
			else {
				rewardLabel.text = "Next\nreward in\n" + remainingTimeStr;
			}
			
			if ( forceUpdate || wasRewardActive ) {
				rewardLabel.alpha = 0.5f;
				rewardSprite.alpha = 0.5f;
				
				if ( !rewardLabel.gameObject.active ) {
					rewardLabel.gameObject.ActivateRecursively();
				}
				
				if ( rewardSprite.gameObject.active ) {
					rewardSprite.gameObject.DeactivateRecursively();
				}
				
				rewardLabel.pivot = UIWidget.Pivot.Center;
				Vector3 rewardLocalPos = _initialRewardLabelLocalPos;
				rewardLocalPos.x += 10f;
				rewardLabel.transform.localPosition = rewardLocalPos;
			}
		}
	}
}
