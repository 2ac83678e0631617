/*
 * Tracks the player's three active mission slots and a set of achievement counters held by a
 * MissionPool, and turns gameplay events into progress and rewards. The constructor has the pool
 * build its missions, copies the assigned ones into the slots, mirrors their types into a parallel
 * array, and follows the Railrider credits and ready-mode flags through their change events.
 * Gameplay code calls the Set methods, which add progress to every slot whose type matches and to
 * achievement entries picked by fixed index; several of these do nothing while either flag is set.
 * CheckMissionComplete pays out and empties finished slots, GetNewMission refills the first empty
 * one, and ResetMissionValues clears per-run progress except where an entry is marked bPersist.
 */
using System;
using System.Collections;
using UnityEngine;

public class MissionManager
{
	/// <summary>
	/// Mirrors the Railrider credits flag. It is copied once in the constructor and then updated by
	/// onIsInCreditsSetEvent. Many Set methods return early while it is true, so progress made
	/// during the credits is not counted.
	/// </summary>
	public bool isInCredits { get; private set; }
	/// <summary>
	/// Mirrors the Railrider ready-mode flag in the same way as isInCredits. Methods guarded by it
	/// ignore progress while it is true.
	/// </summary>
	public bool isInReadyMode { get; private set; }
	/// <summary>
	/// CreateMissions has to run before GetAssignedMissions so the pool has missions to hand out.
	/// assignedTypes is sized for three slots, which is also the count GetNewMission treats as
	/// full.
	/// </summary>
	public MissionManager()
	{
		pool = new MissionPool();
		this.assignedTypes = new MISSIONS[3];
		this.pool.CreateMissions();
		this.assignedMissions = this.pool.GetAssignedMissions();
		// Counts the non-null slots and copies each slot's missionType, with NO_TYPE for an empty
		// slot. For example, slots {A, null, B} give types {A.missionType, NO_TYPE, B.missionType}
		// and a count of 2. Because a slot's type is NO_TYPE exactly when its mission is null, the
		// Set methods can index assignedMissions after a type match without a null check.
		int num = 0;
		int i = 0;
		int num2 = this.assignedMissions.Length;
		while (i < num2)
		{
			if (this.assignedMissions[i] != null)
			{
				this.assignedTypes[i] = this.assignedMissions[i].missionType;
				num++;
			}
			else
			{
				this.assignedTypes[i] = MISSIONS.NO_TYPE;
			}
			i++;
		}
		this.assignedMissionCount = num;
		// Collects every mission that CheckMissionComplete finishes. Nothing in this class removes
		// entries from it.
		this.cycleCompletedMissions = new ArrayList();
		// The current flag values are copied only when a Railrider instance exists; otherwise both
		// stay false until an event arrives. The subscriptions that follow keep the flags in step
		// after that.
		var Rider = Railrider.Instance;
		if(null != Rider)
		{
			this.isInCredits = Rider.isInCredits;
			this.isInReadyMode = Rider.isInReadyMode;
		}
		Railrider.onIsInCreditsSetEvent += new System.Action<bool, bool>(this.onIsInCreditsSetEvent);
		Railrider.onIsInReadyModeSetEvent += new System.Action<bool, bool>(this.onIsInReadyModeSetEvent);
	}
	/// <summary>
	/// Detaches from the static Railrider events. The new delegate compares equal to the one added
	/// in the constructor because both name the same target and method, so each removal matches its
	/// subscription.
	/// </summary>
	~MissionManager()
	{
		Railrider.onIsInCreditsSetEvent -= new System.Action<bool, bool>(this.onIsInCreditsSetEvent);
		Railrider.onIsInReadyModeSetEvent -= new System.Action<bool, bool>(this.onIsInReadyModeSetEvent);
	}
	/// <summary>
	/// Keeps only the new value; the previous value passed by the event is not used. The ready-mode
	/// handler below works the same way.
	/// </summary>
	private void onIsInCreditsSetEvent(bool newValue, bool oldValue)
	{
		this.isInCredits = newValue;
	}
	private void onIsInReadyModeSetEvent(bool newValue, bool oldValue)
	{
		this.isInReadyMode = newValue;
	}
	/// <summary>
	/// Checks every slot for a finished mission. For each one it plays the completion sound if the
	/// character has one, shows the message, pays the reward, records the mission and starts a
	/// logging coroutine. It then empties the slot, sets its type to NO_TYPE and lowers the count,
	/// which keeps the slot invariant that the Set methods rely on.
	/// </summary>
	public void CheckMissionComplete()
	{
		int i = 0;
		int num = this.assignedMissions.Length;
		while (i < num)
		{
			if (this.assignedMissions[i] != null && this.assignedMissions[i].isComplete)
			{
				Railrider instance = Railrider.Instance;
				if (instance.charComp.soundOnMissionComplete != null)
				{
					instance.prefabManager.SpawnOnTransform(instance.charComp.soundOnMissionComplete, instance.movComp.alignment);
				}
				// The final true marks this message as a completion; GetNewMission passes false
				// when it announces a newly assigned mission.
				instance.camComp.SetLatestMissionMsg(this.assignedMissions[i].sDescription, this.assignedMissions[i].styleName, this.assignedMissions[i].coinReward, (int)this.assignedMissions[i].rewardType, true);
				// The amount paid is always coinReward, and rewardType only picks the currency.
				// Example: rewardType Coin with coinReward 50 calls AddCoins(50, ...); any other
				// rewardType sends the same 50 to AddPowerOrbs.
				if (this.assignedMissions[i].rewardType == ObjectType.Coin)
				{
					instance.AddCoins(this.assignedMissions[i].coinReward, "Mission", true, true, true);
				}
				else
				{
					instance.AddPowerOrbs(this.assignedMissions[i].coinReward, "Mission", true, true, true);
				}
				// Recorded before the slot reference is nulled just below. Otherwise the finished
				// mission would no longer be reachable from this array.
				this.cycleCompletedMissions.Add(this.assignedMissions[i]);
				instance.StartCoroutine(instance.LogEventMission("Mission Complete", this.assignedMissions[i]));
				this.assignedMissions[i] = null;
				this.assignedTypes[i] = MISSIONS.NO_TYPE;
				this.assignedMissionCount--;
			}
			i++;
		}
		// The pool is reset only when every slot is empty and the pool reports no incomplete
		// missions. The all-missions achievement is then marked through SetAllMissionsComplete.
		// While any slot still holds a mission, or the pool still has incomplete ones, nothing
		// happens here.
		if (this.assignedMissionCount == 0 && this.pool.GetIncompleteCount() == 0)
		{
			this.pool.ResetPool();
			this.SetAllMissionsComplete();
		}
	}
	/// <summary>
	/// Fills the first empty slot with a mission from the pool, and at most one slot per call. It
	/// returns with nothing changed when three slots are in use, when no slot is null, or when the
	/// pool returns null. In each of these cases assignedMissionCount stays as it was.
	/// </summary>
	public void GetNewMission()
	{
		if (this.assignedMissionCount == 3)
		{
			return;
		}
		int num = -1;
		int i = 0;
		int num2 = this.assignedMissions.Length;
		while (i < num2)
		{
			if (this.assignedMissions[i] == null)
			{
				num = i;
				break;
			}
			i++;
		}
		if (num < 0)
		{
			return;
		}
		// The slot index is passed counted from one, so the first slot asks for 1 and the third
		// for 3.
		Mission incompleteMission = this.pool.GetIncompleteMission(num + 1);
		if (incompleteMission == null)
		{
			return;
		}
		// Slot, type and count are updated together, which keeps the type NO_TYPE exactly when the
		// slot's mission is null.
		this.assignedMissions[num] = incompleteMission;
		this.assignedTypes[num] = incompleteMission.missionType;
		this.assignedMissionCount++;
		// The message and the Mission Start log run only when a Railrider instance exists. The
		// assignment above stands either way.
		Railrider instance = Railrider.Instance;
		if (instance != null)
		{
			instance.camComp.SetLatestMissionMsg(this.assignedMissions[num].sDescription, this.assignedMissions[num].styleName, this.assignedMissions[num].coinReward, (int)this.assignedMissions[num].rewardType, false);
			instance.StartCoroutine(instance.LogEventMission("Mission Start", this.assignedMissions[num]));
		}
	}
	/// <summary>
	/// Scans the three slot types in order. Passing NO_TYPE returns true whenever any slot is
	/// empty, because empty slots hold that value.
	/// </summary>
	public bool IsMissionTypeAssigned(MISSIONS missionType)
	{
		int i = 0;
		int num = this.assignedTypes.Length;
		while (i < num)
		{
			if (this.assignedTypes[i] == missionType)
			{
				return true;
			}
			i++;
		}
		return false;
	}
	public int GetAssignedMissionCount()
	{
		return this.assignedMissionCount;
	}
	public void SaveMissionStats()
	{
	}
	/// <summary>
	/// Clears per-run progress by calling every Reset method. Each one zeroes only entries not
	/// flagged bPersist, and the achievement resets also skip entries that are already complete, so
	/// persistent progress carries across runs. None of these resets check the credits or
	/// ready-mode flags. Entries 23 and 24, fed by SetContinueAmount and SetEarthLoses, are not
	/// cleared by any Reset here.
	/// </summary>
	public void ResetMissionValues()
	{
		this.ResetGetCloseMines();
		this.ResetCloseCatwalks();
		this.ResetClosePillars();
		this.ResetBossArmSwing();
		this.ResetGetCloseProjectile();
		this.ResetSecondsWithTenMultiplier();
		this.ResetCollectedCoins();
		this.ResetCollectedHealthOrbs();
		this.ResetCollectedArmorShards();
		this.ResetCollectedPowerOrbs();
		this.ResetCollectMission();
		this.ResetEMPStuns();
		this.ResetMeterCount();
		this.ResetMetersWithoutDanger();
		this.ResetMeterStunned();
		this.ResetFlyThroughXBoostsInARow();
		this.ResetSurviveSecondsOneHealth();
		this.ResetDamageBossAttacks();
		this.ResetDamageEnemyAttacks();
		this.ResetKillBoss();
		this.ResetEscapeVolcano();
		this.ResetKillsMissile();
		this.ResetCoinsWithUber();
		this.ResetCollectedCoinsMagnet();
		this.ResetCollectCoinsBonus();
		this.ResetCollectAllBonus();
		this.ResetCrashAmount();
		this.ResetDodgeObstacles();
		this.ResetWorldSaves();
		this.ResetFallWithoutTouch();
		this.ResetEnemyKills();
		this.ResetDamageBlocked();
		this.ResetDodgeInVolcano();
		this.ResetMetersWhileBoosting();
		this.ResetWeaponsUsed();
		this.ResetPointsEarned();
	}
	/// <summary>
	/// Adds the distance to every slot of type Go_X_Meters, so two slots of the same type both
	/// advance. The type test also serves as the null guard, because a matching type means the slot
	/// holds a mission. Achievement entry 25 takes the same distance until it is complete.
	/// </summary>
	public void SetMeterCount(float meters)
	{
		if (this.isInCredits || this.isInReadyMode)
		{
			return;
		}
		if (this.assignedTypes[0] == MISSIONS.Go_X_Meters)
		{
			this.assignedMissions[0].currentValue += meters;
		}
		if (this.assignedTypes[1] == MISSIONS.Go_X_Meters)
		{
			this.assignedMissions[1].currentValue += meters;
		}
		if (this.assignedTypes[2] == MISSIONS.Go_X_Meters)
		{
			this.assignedMissions[2].currentValue += meters;
		}
		if (!this.pool.achievePool[25].complete)
		{
			this.pool.achievePool[25].currentCount += meters;
		}
	}
	/// <summary>
	/// A matching slot loses its progress unless its mission is bPersist. Entry 25 is zeroed only
	/// when it is neither complete nor persistent.
	/// </summary>
	public void ResetMeterCount()
	{
		if (this.assignedTypes[0] == MISSIONS.Go_X_Meters && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Go_X_Meters && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Go_X_Meters && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
		if (!this.pool.achievePool[25].complete && !this.pool.achievePool[25].bPersist)
		{
			this.pool.achievePool[25].currentCount = 0f;
		}
	}
	/// <summary>
	/// Follows the same pattern as SetMeterCount for distance travelled while stunned, with no
	/// achievement entry involved.
	/// </summary>
	public void SetMeterStunned(float stunnedMeters)
	{
		if (this.isInCredits || this.isInReadyMode)
		{
			return;
		}
		if (this.assignedTypes[0] == MISSIONS.Go_X_Meters_Stunned)
		{
			this.assignedMissions[0].currentValue += stunnedMeters;
		}
		if (this.assignedTypes[1] == MISSIONS.Go_X_Meters_Stunned)
		{
			this.assignedMissions[1].currentValue += stunnedMeters;
		}
		if (this.assignedTypes[2] == MISSIONS.Go_X_Meters_Stunned)
		{
			this.assignedMissions[2].currentValue += stunnedMeters;
		}
	}
	public void ResetMeterStunned()
	{
		if (this.assignedTypes[0] == MISSIONS.Go_X_Meters_Stunned && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Go_X_Meters_Stunned && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Go_X_Meters_Stunned && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	/// <summary>
	/// The int count is cast to float because currentValue also holds fractional amounts such as
	/// meters and seconds.
	/// </summary>
	public void SetCollectedHealthOrbs(int collectedHealthOrbs)
	{
		if (this.isInCredits || this.isInReadyMode)
		{
			return;
		}
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Health)
		{
			this.assignedMissions[0].currentValue += (float)collectedHealthOrbs;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Health)
		{
			this.assignedMissions[1].currentValue += (float)collectedHealthOrbs;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Health)
		{
			this.assignedMissions[2].currentValue += (float)collectedHealthOrbs;
		}
	}
	public void ResetCollectedHealthOrbs()
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Health && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Health && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Health && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	/// <summary>
	/// Unlike the health orb counter, this one has no credits or ready-mode guard, so the count is
	/// added whatever the flags say.
	/// </summary>
	public void SetCollectedPowerOrbs(int collectedPowerOrbs)
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Power_Orbs)
		{
			this.assignedMissions[0].currentValue += (float)collectedPowerOrbs;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Power_Orbs)
		{
			this.assignedMissions[1].currentValue += (float)collectedPowerOrbs;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Power_Orbs)
		{
			this.assignedMissions[2].currentValue += (float)collectedPowerOrbs;
		}
	}
	public void ResetCollectedPowerOrbs()
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Power_Orbs && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Power_Orbs && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Power_Orbs && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	/// <summary>
	/// Like the power orb counter, this applies regardless of the credits and ready-mode flags.
	/// </summary>
	public void SetCollectedArmorShards(int collectedArmorShards)
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Armor)
		{
			this.assignedMissions[0].currentValue += (float)collectedArmorShards;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Armor)
		{
			this.assignedMissions[1].currentValue += (float)collectedArmorShards;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Armor)
		{
			this.assignedMissions[2].currentValue += (float)collectedArmorShards;
		}
	}
	public void ResetCollectedArmorShards()
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Armor && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Armor && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Armor && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	/// <summary>
	/// Gives the same count to matching slots and to two coin achievement entries, 21 and 22.
	/// Example: 5 coins with one Collect_X_Coins slot at 10 takes that slot to 15 and raises each
	/// entry by 5 unless it is complete. The int is added to the float currentValue by implicit
	/// conversion.
	/// </summary>
	public void SetCollectedCoins(int collectedCoins)
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Coins)
		{
			this.assignedMissions[0].currentValue += collectedCoins;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Coins)
		{
			this.assignedMissions[1].currentValue += collectedCoins;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Coins)
		{
			this.assignedMissions[2].currentValue += collectedCoins;
		}
		if (!this.pool.achievePool[21].complete)
		{
			this.pool.achievePool[21].currentCount += collectedCoins;
		}
		if (!this.pool.achievePool[22].complete)
		{
			this.pool.achievePool[22].currentCount += collectedCoins;
		}
	}
	/// <summary>
	/// Matching slots are zeroed unless bPersist. Entries 21 and 22 are zeroed only when they are
	/// neither complete nor persistent.
	/// </summary>
	public void ResetCollectedCoins()
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Coins && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Coins && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Coins && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
		if (!this.pool.achievePool[21].complete && !this.pool.achievePool[21].bPersist)
		{
			this.pool.achievePool[21].currentCount = 0f;
		}
		if (!this.pool.achievePool[22].complete && !this.pool.achievePool[22].bPersist)
		{
			this.pool.achievePool[22].currentCount = 0f;
		}
	}
	/// <summary>
	/// Adds the given seconds to slots of type Multiplier_10x_For_X_Seconds. It ignores them while
	/// either mode flag is set.
	/// </summary>
	public void SetSecondsWithTenMultiplier(float secondsWithTenMultiplier)
	{
		if (this.isInCredits || this.isInReadyMode)
		{
			return;
		}
		if (this.assignedTypes[0] == MISSIONS.Multiplier_10x_For_X_Seconds)
		{
			this.assignedMissions[0].currentValue += secondsWithTenMultiplier;
		}
		if (this.assignedTypes[1] == MISSIONS.Multiplier_10x_For_X_Seconds)
		{
			this.assignedMissions[1].currentValue += secondsWithTenMultiplier;
		}
		if (this.assignedTypes[2] == MISSIONS.Multiplier_10x_For_X_Seconds)
		{
			this.assignedMissions[2].currentValue += secondsWithTenMultiplier;
		}
	}
	public void ResetSecondsWithTenMultiplier()
	{
		if (this.assignedTypes[0] == MISSIONS.Multiplier_10x_For_X_Seconds && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Multiplier_10x_For_X_Seconds && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Multiplier_10x_For_X_Seconds && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	/// <summary>
	/// Adds distance to the no-danger slots and to achievement entry 3. ZeroOutMetersWithoutDanger
	/// clears the same targets when the streak ends.
	/// </summary>
	public void SetMetersWithoutDanger(float meters)
	{
		if (this.isInCredits || this.isInReadyMode)
		{
			return;
		}
		if (this.assignedTypes[0] == MISSIONS.Go_X_Meters_No_Danger)
		{
			this.assignedMissions[0].currentValue += meters;
		}
		if (this.assignedTypes[1] == MISSIONS.Go_X_Meters_No_Danger)
		{
			this.assignedMissions[1].currentValue += meters;
		}
		if (this.assignedTypes[2] == MISSIONS.Go_X_Meters_No_Danger)
		{
			this.assignedMissions[2].currentValue += meters;
		}
		if (!this.pool.achievePool[3].complete)
		{
			this.pool.achievePool[3].currentCount += meters;
		}
	}
	/// <summary>
	/// Ends the no-danger streak by zeroing matching slots and entry 3 even when they are bPersist;
	/// ResetMetersWithoutDanger instead keeps persistent progress. This method still does nothing
	/// while either mode flag is set, and it leaves a completed entry 3 untouched.
	/// </summary>
	public void ZeroOutMetersWithoutDanger()
	{
		if (this.isInCredits || this.isInReadyMode)
		{
			return;
		}
		if (this.assignedTypes[0] == MISSIONS.Go_X_Meters_No_Danger)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Go_X_Meters_No_Danger)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Go_X_Meters_No_Danger)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
		if (!this.pool.achievePool[3].complete)
		{
			this.pool.achievePool[3].currentCount = 0f;
		}
	}
	/// <summary>
	/// Per-run reset that keeps bPersist progress and any completed entry 3.
	/// </summary>
	public void ResetMetersWithoutDanger()
	{
		if (this.assignedTypes[0] == MISSIONS.Go_X_Meters_No_Danger && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Go_X_Meters_No_Danger && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Go_X_Meters_No_Danger && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
		if (!this.pool.achievePool[3].complete && !this.pool.achievePool[3].bPersist)
		{
			this.pool.achievePool[3].currentCount = 0f;
		}
	}
	/// <summary>
	/// Adds to Collect_X_Coins_Star_Coin slots only, with no mode guard and no achievement entry.
	/// </summary>
	public void SetCoinsWithUber(int coinsWithUber)
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Coins_Star_Coin)
		{
			this.assignedMissions[0].currentValue += (float)coinsWithUber;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Coins_Star_Coin)
		{
			this.assignedMissions[1].currentValue += (float)coinsWithUber;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Coins_Star_Coin)
		{
			this.assignedMissions[2].currentValue += (float)coinsWithUber;
		}
	}
	public void ResetCoinsWithUber()
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Coins_Star_Coin && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Coins_Star_Coin && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Coins_Star_Coin && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	/// <summary>
	/// The near-miss counters from here on add whole counts to matching slots. They have no
	/// achievement entry and no mode guard.
	/// </summary>
	public void SetCloseToMine(int closeToMine)
	{
		if (this.assignedTypes[0] == MISSIONS.Get_Close_X_Mines)
		{
			this.assignedMissions[0].currentValue += (float)closeToMine;
		}
		if (this.assignedTypes[1] == MISSIONS.Get_Close_X_Mines)
		{
			this.assignedMissions[1].currentValue += (float)closeToMine;
		}
		if (this.assignedTypes[2] == MISSIONS.Get_Close_X_Mines)
		{
			this.assignedMissions[2].currentValue += (float)closeToMine;
		}
	}
	/// <summary>
	/// Clears the mine near-miss slots that are not bPersist. The catwalk, pillar, arm-swing and
	/// projectile resets that follow work the same way.
	/// </summary>
	public void ResetGetCloseMines()
	{
		if (this.assignedTypes[0] == MISSIONS.Get_Close_X_Mines && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Get_Close_X_Mines && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Get_Close_X_Mines && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	public void SetCloseCatwalks(int closeToCatwalk)
	{
		if (this.assignedTypes[0] == MISSIONS.Get_Close_X_Catwalks)
		{
			this.assignedMissions[0].currentValue += (float)closeToCatwalk;
		}
		if (this.assignedTypes[1] == MISSIONS.Get_Close_X_Catwalks)
		{
			this.assignedMissions[1].currentValue += (float)closeToCatwalk;
		}
		if (this.assignedTypes[2] == MISSIONS.Get_Close_X_Catwalks)
		{
			this.assignedMissions[2].currentValue += (float)closeToCatwalk;
		}
	}
	public void ResetCloseCatwalks()
	{
		if (this.assignedTypes[0] == MISSIONS.Get_Close_X_Catwalks && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Get_Close_X_Catwalks && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Get_Close_X_Catwalks && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	public void SetClosePillars(int closeToPillars)
	{
		if (this.assignedTypes[0] == MISSIONS.Get_Close_X_Pillars)
		{
			this.assignedMissions[0].currentValue += (float)closeToPillars;
		}
		if (this.assignedTypes[1] == MISSIONS.Get_Close_X_Pillars)
		{
			this.assignedMissions[1].currentValue += (float)closeToPillars;
		}
		if (this.assignedTypes[2] == MISSIONS.Get_Close_X_Pillars)
		{
			this.assignedMissions[2].currentValue += (float)closeToPillars;
		}
	}
	public void ResetClosePillars()
	{
		if (this.assignedTypes[0] == MISSIONS.Get_Close_X_Pillars && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Get_Close_X_Pillars && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Get_Close_X_Pillars && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	public void SetAvoidBossArmSwing(int bossArmSwing)
	{
		if (this.assignedTypes[0] == MISSIONS.Avoid_X_Boss_Arm_Swings)
		{
			this.assignedMissions[0].currentValue += (float)bossArmSwing;
		}
		if (this.assignedTypes[1] == MISSIONS.Avoid_X_Boss_Arm_Swings)
		{
			this.assignedMissions[1].currentValue += (float)bossArmSwing;
		}
		if (this.assignedTypes[2] == MISSIONS.Avoid_X_Boss_Arm_Swings)
		{
			this.assignedMissions[2].currentValue += (float)bossArmSwing;
		}
	}
	public void ResetBossArmSwing()
	{
		if (this.assignedTypes[0] == MISSIONS.Avoid_X_Boss_Arm_Swings && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Avoid_X_Boss_Arm_Swings && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Avoid_X_Boss_Arm_Swings && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	public void SetGetCloseProjectile(int closeProjectile)
	{
		if (this.assignedTypes[0] == MISSIONS.Get_Close_X_Projectiles)
		{
			this.assignedMissions[0].currentValue += (float)closeProjectile;
		}
		if (this.assignedTypes[1] == MISSIONS.Get_Close_X_Projectiles)
		{
			this.assignedMissions[1].currentValue += (float)closeProjectile;
		}
		if (this.assignedTypes[2] == MISSIONS.Get_Close_X_Projectiles)
		{
			this.assignedMissions[2].currentValue += (float)closeProjectile;
		}
	}
	public void ResetGetCloseProjectile()
	{
		if (this.assignedTypes[0] == MISSIONS.Get_Close_X_Projectiles && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Get_Close_X_Projectiles && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Get_Close_X_Projectiles && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	/// <summary>
	/// Instead of adding to a count, this marks any Multiplier_10x slot complete at once. The
	/// reward is paid on the next CheckMissionComplete call. It has no Reset partner because it
	/// never touches currentValue.
	/// </summary>
	public void SetMultiplier10X()
	{
		if (this.isInCredits || this.isInReadyMode)
		{
			return;
		}
		if (this.assignedTypes[0] == MISSIONS.Multiplier_10x)
		{
			this.assignedMissions[0].isComplete = true;
		}
		if (this.assignedTypes[1] == MISSIONS.Multiplier_10x)
		{
			this.assignedMissions[1].isComplete = true;
		}
		if (this.assignedTypes[2] == MISSIONS.Multiplier_10x)
		{
			this.assignedMissions[2].isComplete = true;
		}
	}
	/// <summary>
	/// Adds to Collect_X_Missions slots with no mode guard.
	/// </summary>
	public void SetCollectMission(int collectMission)
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Missions)
		{
			this.assignedMissions[0].currentValue += (float)collectMission;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Missions)
		{
			this.assignedMissions[1].currentValue += (float)collectMission;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Missions)
		{
			this.assignedMissions[2].currentValue += (float)collectMission;
		}
	}
	public void ResetCollectMission()
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Missions && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Missions && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Missions && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	/// <summary>
	/// Adds stun counts to EMP_X_Stuns slots with no mode guard.
	/// </summary>
	public void SetEMPStun(int empStun)
	{
		if (this.assignedTypes[0] == MISSIONS.EMP_X_Stuns)
		{
			this.assignedMissions[0].currentValue += (float)empStun;
		}
		if (this.assignedTypes[1] == MISSIONS.EMP_X_Stuns)
		{
			this.assignedMissions[1].currentValue += (float)empStun;
		}
		if (this.assignedTypes[2] == MISSIONS.EMP_X_Stuns)
		{
			this.assignedMissions[2].currentValue += (float)empStun;
		}
	}
	public void ResetEMPStuns()
	{
		if (this.assignedTypes[0] == MISSIONS.EMP_X_Stuns && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.EMP_X_Stuns && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.EMP_X_Stuns && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	/// <summary>
	/// Adds to the in-a-row count of matching slots and to achievement entry 8.
	/// </summary>
	public void SetFlyThroughXBoostsInARow(int flyThroughBoosts)
	{
		if (this.assignedTypes[0] == MISSIONS.Fly_Through_X_Boosts_In_A_Row)
		{
			this.assignedMissions[0].currentValue += (float)flyThroughBoosts;
		}
		if (this.assignedTypes[1] == MISSIONS.Fly_Through_X_Boosts_In_A_Row)
		{
			this.assignedMissions[1].currentValue += (float)flyThroughBoosts;
		}
		if (this.assignedTypes[2] == MISSIONS.Fly_Through_X_Boosts_In_A_Row)
		{
			this.assignedMissions[2].currentValue += (float)flyThroughBoosts;
		}
		if (!this.pool.achievePool[8].complete)
		{
			this.pool.achievePool[8].currentCount += (float)flyThroughBoosts;
		}
	}
	/// <summary>
	/// Ends the streak for the slots only: it zeroes them regardless of bPersist but leaves entry 8
	/// alone. That entry keeps its running total until ResetFlyThroughXBoostsInARow clears it, and
	/// only if it is neither complete nor persistent.
	/// </summary>
	public void ZeroOutFlyThroughXBoostsInARow()
	{
		if (this.assignedTypes[0] == MISSIONS.Fly_Through_X_Boosts_In_A_Row)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Fly_Through_X_Boosts_In_A_Row)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Fly_Through_X_Boosts_In_A_Row)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	public void ResetFlyThroughXBoostsInARow()
	{
		if (this.assignedTypes[0] == MISSIONS.Fly_Through_X_Boosts_In_A_Row && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Fly_Through_X_Boosts_In_A_Row && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Fly_Through_X_Boosts_In_A_Row && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
		if (!this.pool.achievePool[8].complete && !this.pool.achievePool[8].bPersist)
		{
			this.pool.achievePool[8].currentCount = 0f;
		}
	}
	/// <summary>
	/// Adds seconds to Survive_X_Seconds_One_Health slots while neither mode flag is set.
	/// </summary>
	public void SetSurviveSecondsOneHealth(float secondsOneHealth)
	{
		if (this.isInCredits || this.isInReadyMode)
		{
			return;
		}
		if (this.assignedTypes[0] == MISSIONS.Survive_X_Seconds_One_Health)
		{
			this.assignedMissions[0].currentValue += secondsOneHealth;
		}
		if (this.assignedTypes[1] == MISSIONS.Survive_X_Seconds_One_Health)
		{
			this.assignedMissions[1].currentValue += secondsOneHealth;
		}
		if (this.assignedTypes[2] == MISSIONS.Survive_X_Seconds_One_Health)
		{
			this.assignedMissions[2].currentValue += secondsOneHealth;
		}
	}
	/// <summary>
	/// Clears matching slots regardless of bPersist. Unlike ZeroOutMetersWithoutDanger, it does not
	/// check the credits or ready-mode flags.
	/// </summary>
	public void ZeroOutSurviveSecondsOneHealth()
	{
		if (this.assignedTypes[0] == MISSIONS.Survive_X_Seconds_One_Health)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Survive_X_Seconds_One_Health)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Survive_X_Seconds_One_Health)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	public void ResetSurviveSecondsOneHealth()
	{
		if (this.assignedTypes[0] == MISSIONS.Survive_X_Seconds_One_Health && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Survive_X_Seconds_One_Health && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Survive_X_Seconds_One_Health && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	/// <summary>
	/// Adds the given count to Damage_From_X_Boss_Attacks slots. The enemy-attack counter below
	/// follows the same pattern.
	/// </summary>
	public void SetDamageBossAttacks(int damageBossAttack)
	{
		if (this.assignedTypes[0] == MISSIONS.Damage_From_X_Boss_Attacks)
		{
			this.assignedMissions[0].currentValue += (float)damageBossAttack;
		}
		if (this.assignedTypes[1] == MISSIONS.Damage_From_X_Boss_Attacks)
		{
			this.assignedMissions[1].currentValue += (float)damageBossAttack;
		}
		if (this.assignedTypes[2] == MISSIONS.Damage_From_X_Boss_Attacks)
		{
			this.assignedMissions[2].currentValue += (float)damageBossAttack;
		}
	}
	public void ResetDamageBossAttacks()
	{
		if (this.assignedTypes[0] == MISSIONS.Damage_From_X_Boss_Attacks && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Damage_From_X_Boss_Attacks && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Damage_From_X_Boss_Attacks && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	public void SetDamageEnemyAttacks(int damageEnemyAttack)
	{
		if (this.assignedTypes[0] == MISSIONS.Damage_From_X_Enemy_Attacks)
		{
			this.assignedMissions[0].currentValue += (float)damageEnemyAttack;
		}
		if (this.assignedTypes[1] == MISSIONS.Damage_From_X_Enemy_Attacks)
		{
			this.assignedMissions[1].currentValue += (float)damageEnemyAttack;
		}
		if (this.assignedTypes[2] == MISSIONS.Damage_From_X_Enemy_Attacks)
		{
			this.assignedMissions[2].currentValue += (float)damageEnemyAttack;
		}
	}
	public void ResetDamageEnemyAttacks()
	{
		if (this.assignedTypes[0] == MISSIONS.Damage_From_X_Enemy_Attacks && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Damage_From_X_Enemy_Attacks && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Damage_From_X_Enemy_Attacks && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	/// <summary>
	/// Guarded by the mode flags, so kills reported during credits or ready mode are ignored.
	/// </summary>
	public void SetKillBoss(int killBoss)
	{
		if (this.isInCredits || this.isInReadyMode)
		{
			return;
		}
		if (this.assignedTypes[0] == MISSIONS.Kill_Boss_X_Times)
		{
			this.assignedMissions[0].currentValue += (float)killBoss;
		}
		if (this.assignedTypes[1] == MISSIONS.Kill_Boss_X_Times)
		{
			this.assignedMissions[1].currentValue += (float)killBoss;
		}
		if (this.assignedTypes[2] == MISSIONS.Kill_Boss_X_Times)
		{
			this.assignedMissions[2].currentValue += (float)killBoss;
		}
	}
	public void ResetKillBoss()
	{
		if (this.assignedTypes[0] == MISSIONS.Kill_Boss_X_Times && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Kill_Boss_X_Times && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Kill_Boss_X_Times && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	/// <summary>
	/// Also guarded by the mode flags. Its reset below ignores them, as all the resets do.
	/// </summary>
	public void SetEscapeVolcano(int escapeVolcano)
	{
		if (this.isInCredits || this.isInReadyMode)
		{
			return;
		}
		if (this.assignedTypes[0] == MISSIONS.Escape_Volcano_X_Times)
		{
			this.assignedMissions[0].currentValue += (float)escapeVolcano;
		}
		if (this.assignedTypes[1] == MISSIONS.Escape_Volcano_X_Times)
		{
			this.assignedMissions[1].currentValue += (float)escapeVolcano;
		}
		if (this.assignedTypes[2] == MISSIONS.Escape_Volcano_X_Times)
		{
			this.assignedMissions[2].currentValue += (float)escapeVolcano;
		}
	}
	public void ResetEscapeVolcano()
	{
		if (this.assignedTypes[0] == MISSIONS.Escape_Volcano_X_Times && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Escape_Volcano_X_Times && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Escape_Volcano_X_Times && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	/// <summary>
	/// Adds to Kill_X_Enemies_Missile slots with no mode guard.
	/// </summary>
	public void SetKillsMissile(int missile)
	{
		if (this.assignedTypes[0] == MISSIONS.Kill_X_Enemies_Missile)
		{
			this.assignedMissions[0].currentValue += (float)missile;
		}
		if (this.assignedTypes[1] == MISSIONS.Kill_X_Enemies_Missile)
		{
			this.assignedMissions[1].currentValue += (float)missile;
		}
		if (this.assignedTypes[2] == MISSIONS.Kill_X_Enemies_Missile)
		{
			this.assignedMissions[2].currentValue += (float)missile;
		}
	}
	public void ResetKillsMissile()
	{
		if (this.assignedTypes[0] == MISSIONS.Kill_X_Enemies_Missile && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Kill_X_Enemies_Missile && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Kill_X_Enemies_Missile && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	/// <summary>
	/// The magnet, bonus and daily-bonus coin counters that follow add to their matching slots only
	/// and have no mode guard.
	/// </summary>
	public void SetCollectCoinsMagnet(int coinsMagnet)
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Coins_Magnet)
		{
			this.assignedMissions[0].currentValue += (float)coinsMagnet;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Coins_Magnet)
		{
			this.assignedMissions[1].currentValue += (float)coinsMagnet;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Coins_Magnet)
		{
			this.assignedMissions[2].currentValue += (float)coinsMagnet;
		}
	}
	public void ResetCollectedCoinsMagnet()
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Coins_Magnet && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Coins_Magnet && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Coins_Magnet && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	public void SetCollectCoinsBonus(int coinBonus)
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Coins_Bonus)
		{
			this.assignedMissions[0].currentValue += (float)coinBonus;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Coins_Bonus)
		{
			this.assignedMissions[1].currentValue += (float)coinBonus;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Coins_Bonus)
		{
			this.assignedMissions[2].currentValue += (float)coinBonus;
		}
	}
	public void ResetCollectCoinsBonus()
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_X_Coins_Bonus && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_X_Coins_Bonus && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_X_Coins_Bonus && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	public void SetCollectAllBonus(int allBonus)
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_All_Daily_Bonus)
		{
			this.assignedMissions[0].currentValue += (float)allBonus;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_All_Daily_Bonus)
		{
			this.assignedMissions[1].currentValue += (float)allBonus;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_All_Daily_Bonus)
		{
			this.assignedMissions[2].currentValue += (float)allBonus;
		}
	}
	public void ResetCollectAllBonus()
	{
		if (this.assignedTypes[0] == MISSIONS.Collect_All_Daily_Bonus && !this.assignedMissions[0].bPersist)
		{
			this.assignedMissions[0].currentValue = 0f;
		}
		if (this.assignedTypes[1] == MISSIONS.Collect_All_Daily_Bonus && !this.assignedMissions[1].bPersist)
		{
			this.assignedMissions[1].currentValue = 0f;
		}
		if (this.assignedTypes[2] == MISSIONS.Collect_All_Daily_Bonus && !this.assignedMissions[2].bPersist)
		{
			this.assignedMissions[2].currentValue = 0f;
		}
	}
	public void SetAllPerkSlotsUnlocked()
	{
	}
	/// <summary>
	/// Achievement-only counters from here on use pool.achievePool by fixed index. They add while
	/// the entry is not complete, and their Reset partners zero it only when it is neither complete
	/// nor bPersist.
	/// </summary>
	public void SetCrashAmount(int crashes)
	{
		if (!this.pool.achievePool[0].complete)
		{
			this.pool.achievePool[0].currentCount += (float)crashes;
		}
	}
	public void ResetCrashAmount()
	{
		if (!this.pool.achievePool[0].complete && !this.pool.achievePool[0].bPersist)
		{
			this.pool.achievePool[0].currentCount = 0f;
		}
	}
	/// <summary>
	/// One dodge count feeds two achievement entries, 1 and 2.
	/// </summary>
	public void SetDodgeObstacle(int dodges)
	{
		if (!this.pool.achievePool[1].complete)
		{
			this.pool.achievePool[1].currentCount += (float)dodges;
		}
		if (!this.pool.achievePool[2].complete)
		{
			this.pool.achievePool[2].currentCount += (float)dodges;
		}
	}
	public void ResetDodgeObstacles()
	{
		if (!this.pool.achievePool[1].complete && !this.pool.achievePool[1].bPersist)
		{
			this.pool.achievePool[1].currentCount = 0f;
		}
		if (!this.pool.achievePool[2].complete && !this.pool.achievePool[2].bPersist)
		{
			this.pool.achievePool[2].currentCount = 0f;
		}
	}
	/// <summary>
	/// Adds saves to one achievement entry unless it is complete, then raises totalWorldSaves to
	/// that entry's count, rounded to the nearest int, if it is larger. An index outside
	/// achievePool is ignored. The count is read even for a completed entry, so a completed counter
	/// can still lift the total.
	/// </summary>
	private void AddWorldSave(int idx, int saves, ref int totalWorldSaves)
	{
		if (idx < 0 || idx >= this.pool.achievePool.Length)
		{
			return;
		}
		if (!this.pool.achievePool[idx].complete)
		{
			this.pool.achievePool[idx].currentCount += (float)saves;
		}
		int num = Mathf.RoundToInt(this.pool.achievePool[idx].currentCount);
		if (num > totalWorldSaves)
		{
			totalWorldSaves = num;
		}
	}
	/// <summary>
	/// Keeps a stored running total of world saves in FastPlayerPrefs next to achievement entries 4
	/// to 7. Example: a stored total of 10 with saves 2 gives 12; entry 4 at 5 becomes 7 and leaves
	/// 12, but entry 5 at 20 becomes 22 and lifts the total to 22, which is written back. The
	/// stored value ends up as the larger of the old total plus saves and the highest rounded entry
	/// count.
	/// </summary>
	public void AddWorldSaves(int saves)
	{
		if (this.isInCredits || this.isInReadyMode)
		{
			return;
		}
		int num = FastPlayerPrefs.GetInt("totalWorldSaves", 0);
		num += saves;
		AddWorldSave(4, saves, ref num);
		AddWorldSave(5, saves, ref num);
		AddWorldSave(6, saves, ref num);
		AddWorldSave(7, saves, ref num);
		FastPlayerPrefs.SetInt("totalWorldSaves", num);
	}
	/// <summary>
	/// Clears entries 4 to 7 per run, subject to complete and bPersist. The stored totalWorldSaves
	/// value is not touched.
	/// </summary>
	public void ResetWorldSaves()
	{
		if (!this.pool.achievePool[4].complete && !this.pool.achievePool[4].bPersist)
		{
			this.pool.achievePool[4].currentCount = 0f;
		}
		if (!this.pool.achievePool[5].complete && !this.pool.achievePool[5].bPersist)
		{
			this.pool.achievePool[5].currentCount = 0f;
		}
		if (!this.pool.achievePool[6].complete && !this.pool.achievePool[6].bPersist)
		{
			this.pool.achievePool[6].currentCount = 0f;
		}
		if (!this.pool.achievePool[7].complete && !this.pool.achievePool[7].bPersist)
		{
			this.pool.achievePool[7].currentCount = 0f;
		}
	}
	/// <summary>
	/// Adds seconds of falling to entry 9 while neither mode flag is set.
	/// </summary>
	public void SetFallWithoutTouch(float fallSec)
	{
		if (this.isInCredits || this.isInReadyMode)
		{
			return;
		}
		if (!this.pool.achievePool[9].complete)
		{
			this.pool.achievePool[9].currentCount += fallSec;
		}
	}
	public void ResetFallWithoutTouch()
	{
		if (!this.pool.achievePool[9].complete && !this.pool.achievePool[9].bPersist)
		{
			this.pool.achievePool[9].currentCount = 0f;
		}
	}
	/// <summary>
	/// Enemy kills, blocked damage and volcano dodges each feed one entry: 10, 12 and 13.
	/// </summary>
	public void SetEnemyKills(int kills)
	{
		if (!this.pool.achievePool[10].complete)
		{
			this.pool.achievePool[10].currentCount += (float)kills;
		}
	}
	public void ResetEnemyKills()
	{
		if (!this.pool.achievePool[10].complete && !this.pool.achievePool[10].bPersist)
		{
			this.pool.achievePool[10].currentCount = 0f;
		}
	}
	public void SetDamageBlocked(int damage)
	{
		if (!this.pool.achievePool[12].complete)
		{
			this.pool.achievePool[12].currentCount += (float)damage;
		}
	}
	public void ResetDamageBlocked()
	{
		if (!this.pool.achievePool[12].complete && !this.pool.achievePool[12].bPersist)
		{
			this.pool.achievePool[12].currentCount = 0f;
		}
	}
	public void SetDodgeInVolcano(int dodged)
	{
		if (!this.pool.achievePool[13].complete)
		{
			this.pool.achievePool[13].currentCount += (float)dodged;
		}
	}
	public void ResetDodgeInVolcano()
	{
		if (!this.pool.achievePool[13].complete && !this.pool.achievePool[13].bPersist)
		{
			this.pool.achievePool[13].currentCount = 0f;
		}
	}
	/// <summary>
	/// One-shot achievement: it calls Completed on entry 14 instead of adding to a count, and only
	/// while that entry is not yet complete.
	/// </summary>
	public void SetMagnetWithStarCoin()
	{
		if (!this.pool.achievePool[14].complete)
		{
			this.pool.achievePool[14].Completed(Railrider.Instance);
		}
	}
	/// <summary>
	/// Adds distance to entry 15 while neither mode flag is set.
	/// </summary>
	public void SetMetersWhileBoosting(float meters)
	{
		if (this.isInCredits || this.isInReadyMode)
		{
			return;
		}
		if (!this.pool.achievePool[15].complete)
		{
			this.pool.achievePool[15].currentCount += meters;
		}
	}
	public void ResetMetersWhileBoosting()
	{
		if (!this.pool.achievePool[15].complete && !this.pool.achievePool[15].bPersist)
		{
			this.pool.achievePool[15].currentCount = 0f;
		}
	}
	/// <summary>
	/// Called by CheckMissionComplete after the pool resets. It calls Completed on entry 16 only
	/// while that entry is incomplete.
	/// </summary>
	public void SetAllMissionsComplete()
	{
		if (!this.pool.achievePool[16].complete)
		{
			this.pool.achievePool[16].Completed(Railrider.Instance);
		}
	}
	/// <summary>
	/// Adds to entry 17 while neither mode flag is set.
	/// </summary>
	public void SetWeaponsUsed(int weapons)
	{
		if (this.isInCredits || this.isInReadyMode)
		{
			return;
		}
		if (!this.pool.achievePool[17].complete)
		{
			this.pool.achievePool[17].currentCount += (float)weapons;
		}
	}
	public void ResetWeaponsUsed()
	{
		if (!this.pool.achievePool[17].complete && !this.pool.achievePool[17].bPersist)
		{
			this.pool.achievePool[17].currentCount = 0f;
		}
	}
	/// <summary>
	/// The same points feed three entries, 18, 19 and 20, while neither mode flag is set.
	/// </summary>
	public void SetPointsEarned(int points)
	{
		if (this.isInCredits || this.isInReadyMode)
		{
			return;
		}
		if (!this.pool.achievePool[18].complete)
		{
			this.pool.achievePool[18].currentCount += (float)points;
		}
		if (!this.pool.achievePool[19].complete)
		{
			this.pool.achievePool[19].currentCount += (float)points;
		}
		if (!this.pool.achievePool[20].complete)
		{
			this.pool.achievePool[20].currentCount += (float)points;
		}
	}
	public void ResetPointsEarned()
	{
		if (!this.pool.achievePool[18].complete && !this.pool.achievePool[18].bPersist)
		{
			this.pool.achievePool[18].currentCount = 0f;
		}
		if (!this.pool.achievePool[19].complete && !this.pool.achievePool[19].bPersist)
		{
			this.pool.achievePool[19].currentCount = 0f;
		}
		if (!this.pool.achievePool[20].complete && !this.pool.achievePool[20].bPersist)
		{
			this.pool.achievePool[20].currentCount = 0f;
		}
	}
	/// <summary>
	/// One-shot: calls Completed on entry 26 while it is incomplete. It does not check the credits
	/// flag.
	/// </summary>
	public void SetCreditsPlayed()
	{
		if (!this.pool.achievePool[26].complete)
		{
			this.pool.achievePool[26].Completed(Railrider.Instance);
		}
	}
	/// <summary>
	/// Adds continues to entry 23 while it is incomplete. No Reset method in this class clears this
	/// entry.
	/// </summary>
	public void SetContinueAmount(int continues)
	{
		if (!this.pool.achievePool[23].complete)
		{
			this.pool.achievePool[23].currentCount += (float)continues;
		}
	}
	/// <summary>
	/// Adds to entry 24 while it is incomplete. Like entry 23, no Reset method here clears it.
	/// </summary>
	public void SetEarthLoses(int loses)
	{
		if (!this.pool.achievePool[24].complete)
		{
			this.pool.achievePool[24].currentCount += (float)loses;
		}
	}
	/// <summary>
	/// Parallel to assignedMissions: each slot holds that mission's type, or NO_TYPE when the slot
	/// is null. The Set and Reset methods test this array before they touch a mission.
	/// </summary>
	private MISSIONS[] assignedTypes;
	/// <summary>
	/// Number of non-null slots. It goes up in GetNewMission, goes down in CheckMissionComplete,
	/// and at 3 stops GetNewMission early.
	/// </summary>
	private int assignedMissionCount;
	/// <summary>
	/// Source of missions and owner of achievePool, which the achievement counters index directly.
	/// </summary>
	public MissionPool pool;
	/// <summary>
	/// The active mission slots taken from the pool. The Set methods index slots 0 to 2 directly.
	/// </summary>
	public Mission[] assignedMissions;
	/// <summary>
	/// Missions finished by CheckMissionComplete, added in the order they were found.
	/// </summary>
	public ArrayList cycleCompletedMissions;
}
