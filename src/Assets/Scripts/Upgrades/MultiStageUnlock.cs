/*
 * Unlock with several purchasable stages; the current stage is saved under the id plus " Stage",
 * and reaching totalStages marks it unlocked.
 */
using UnityEngine;

[System.Serializable]
public class MultiStageUnlock : UnlockItem {
	public int totalStages = 0;
	protected int _currentStage = 0;
	public int[] stageCosts;
	public int[] stageRefillCosts;
	public string[] stageDescriptions;
	public UNLOCKS[] stageIDs;
	public float[] stageValues;
	public float[] secondStageValues;

	public MultiStageUnlock(string name, UNLOCKS unlockID, int[] costs, string[] descriptions, float[] values, float[] secondValues,
		string iconTex, int stages, int stage, int prevUnlockStage)
		: base(name, unlockID, 0, null, iconTex) {
		stageCosts = costs;
		// Must be set before currentStage, whose setter clamps and unlocks against it.
		totalStages = stages;
		stageValues = values;
		secondStageValues = secondValues;
		// With a saved stage key, or when the item is not saved as unlocked, the saved stage
		// loads, defaulting to stage capped at totalStages. Otherwise it starts at prevUnlockStage
		// and clears unlocked when below the last stage.
		if (!(!FastPlayerPrefs.HasKey(id.ToString() + " Stage") &&
			FastPlayerPrefs.GetBool(id.ToString(),false))) {
			currentStage = FastPlayerPrefs.GetInt(id.ToString() + " Stage", Mathf.Min(stage, totalStages));
		} else {
			currentStage = Mathf.Min(prevUnlockStage, totalStages);
			if (currentStage < totalStages) {
				unlocked = false;
			}
		}
		stageDescriptions = descriptions;
	}

	public int currentStage {
		get {
			return _currentStage;
		}
		set {
			if (value >= totalStages) {
				unlocked = true;
			}
			// Example: 5 with 3 stages stores 3 and unlocks; lowering the stage never clears
			// unlocked.
			_currentStage = Mathf.Min(value, totalStages);
			FastPlayerPrefs.SetInt(id.ToString() + " Stage", _currentStage);
		}
	}

	public override UNLOCKTYPE GetUnlockType() {
		return UNLOCKTYPE.MULTISTAGE;
	}
};
