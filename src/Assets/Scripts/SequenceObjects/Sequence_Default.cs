/*
 * Chooses what to spawn on each spawn tick and whether a partner object comes with it. Even ticks
 * get a rate-weighted coin-like pickup, and odd ticks get the sequence's main type, a forced or
 * randomly picked type, or a FixedObstacle. Begin schedules per-type forced spawn ticks, and Spawn
 * reschedules them after each non-partner spawn. SetNextSpawnType fires a type once its tick is
 * due. SetNextSpawnType also sets the _shouldAttackPlayer, tightString and randomNotSpiral flags.
 * Spawn shows one-time or random dialogue lines tied to the spawned type and the current map area.
 */
using UnityEngine;
using System;

public class Sequence_Default : Sequence {
    protected ObjectType lastEvenSpawnType = ObjectType.Invalid;
    protected ObjectType lastOddSpawnType = ObjectType.Invalid;

    /// <summary>
    /// Walks the configured pickup chances as cumulative bands and returns the first type whose
    /// band contains a random roll, or Coin if none does. For example, with entries Coin 40, Power
    /// 30, Health 10 and rate factors 0, a roll of 55 misses Coin (0–40), adds 40 to chanceToBeat,
    /// and lands in Power's band up to 70.
    /// </summary>
    public virtual ObjectType GetRateBasedCoinishPickupType() {
        // The int Range excludes its max, so the roll is 0 to 100 inclusive.
        int pickChance = UnityEngine.Random.Range(0,101);
        int chanceToBeat = 0;
        ObjectType coinishPickupType;
        int totalChance;

        // This gives -1 or 0. With -1 the loop visits index 1, then 0, then skips 1, then 2
        // onward, so the first two entries are tried in random order.
        int startIdx = UnityEngine.Random.Range(-1, 1);
        int len;
        Railrider railrider = Railrider.Instance;
        int typeChancesLength = railrider.coinishPickupTypeChances.Length;
        for(int i=startIdx; i<typeChancesLength; i++) {
            if(i == 1 && startIdx < 0)
                continue;  // When start is negative, to ensure some variety of 'pickups', we need to avoid negative idx and avoid idx==1
            len = Mathf.Abs(i);
            coinishPickupType = railrider.coinishPickupTypeChances[len].type;
            totalChance = railrider.coinishPickupTypeChances[len].chance;

            // If the chance is zero, skip this type.
            if(totalChance <= 0 || railrider.charComp.ShouldAvoidSpawningObjectType(coinishPickupType)) { continue; }

            // Skip coin if it's satisfied for a certain time-frame
            if(coinishPickupType == ObjectType.Coin) {
                // A satisfied coin rate keeps its band in chanceToBeat but cannot be picked, so
                // rolls in that band fall through to later types. Otherwise the chance is raised
                // toward 100 by coinRateFactor; for example, 40 with a factor of 0.5 becomes 40 +
                // 30 = 70.
                if(railrider.coinRateCyclonicCount >= railrider.coinRateTarget) { 
                    chanceToBeat += totalChance;
                    continue;
                }
                else { totalChance += (int)(railrider.coinRateFactor * (100 - totalChance)); }
            }
            // Skip power if it's satisfied for a certain time-frame
            else if(coinishPickupType == ObjectType.Power) {
                // Power follows the same rule as Coin, using the power-orb rate fields.
                if(railrider.powerOrbRateCyclonicCount >= railrider.powerOrbRateTarget) { 
                    chanceToBeat += totalChance;
                    continue;
                }
                else { totalChance += (int)(railrider.powerOrbRateFactor * (100 - totalChance)); }
            }
                

            if (pickChance <= (chanceToBeat + totalChance)) {
                if(coinishPickupType == ObjectType.Coin) {
                    if(railrider.coinRateCyclonicCount < railrider.coinRateTarget) {
                        return coinishPickupType;
                    }
                }
                else if(coinishPickupType == ObjectType.Power) {
                    if(railrider.powerOrbRateCyclonicCount < railrider.powerOrbRateTarget) {
                        return coinishPickupType;
                    }
                }
                else {
                    return coinishPickupType;
                }
            }

            chanceToBeat += totalChance;
        }

        // Coin is returned when the roll clears every band, even if coin is avoided or satisfied.
        return ObjectType.Coin;
    }

    public override void Begin() {
        base.Begin();

        Railrider railrider = Railrider.Instance;

        // Override
        _forceAttackOnTick = spawnTick + UnityEngine.Random.Range(3, 7);	// 0-1 is an instant attack anyways

        // Each forced type is scheduled a random number of ticks ahead; int Range excludes its
        // max, so Magnet lands 16–23 ticks out. FloatObstacle comes sooner when the input is not
        // charged (4–7) than when charged (8–11).
        objectTypesForcedSpawnTicks[ObjectType.FloatObstacle] = spawnTick + (railrider.input.isCharged ? UnityEngine.Random.Range(8, 12) : UnityEngine.Random.Range(4, 8));
        objectTypesForcedSpawnTicks[ObjectType.Magnet] = spawnTick + UnityEngine.Random.Range(16, 24);
        objectTypesForcedSpawnTicks[ObjectType.UberCoin] = spawnTick + UnityEngine.Random.Range(16, 24);
        objectTypesForcedSpawnTicks[ObjectType.Mission] = spawnTick + UnityEngine.Random.Range(24, 44);
        objectTypesForcedSpawnTicks[ObjectType.FloatEnemy] = spawnTick + UnityEngine.Random.Range(24, 44);
    }

    public override Transform Spawn (bool isPartner, int num, ref Transform zeroTransformer, ref ObjectType refSpawnType, ref double refSpawnInterp, ref int refSpawnObjectPoolIndex, ref ObjectPool refSpawnObjectPool) {
        Railrider railrider = Railrider.Instance;
        // Weapons are refused before base.Spawn, so no pooled object is taken when weapons are
        // unavailable.
        if(refSpawnType == ObjectType.Weapon && !railrider.charComp.AreWeaponsAvailable()) { return null; }
        Transform t = base.Spawn (isPartner, num, ref zeroTransformer, ref refSpawnType, ref refSpawnInterp, ref refSpawnObjectPoolIndex, ref refSpawnObjectPool);
        if(null != t) {
            switch (refSpawnType) {
            case ObjectType.Weapon:
	            break;
            case ObjectType.Magnet:
                // Magnet is rescheduled after it spawns. Its dialogue always plays if it has never
                // played, and otherwise plays on rolls 0–4 of 0–99, a 5% chance.
                objectTypesForcedSpawnTicks[ObjectType.Magnet] = spawnTick + UnityEngine.Random.Range(14, 24);
                int magPer = UnityEngine.Random.Range(0, 100);
                if(magPer <= 4 || railrider.dialogueController.GetPlayCount(EDialogueID.dialogue_sending_magnet) < 1) {
                    railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_sending_magnet, false);
                }
                break;
            case ObjectType.UberCoin:
                objectTypesForcedSpawnTicks[ObjectType.UberCoin] = spawnTick + UnityEngine.Random.Range(14, 24);
                int uberper = UnityEngine.Random.Range(0, 100);
                if(uberper <= 4 || railrider.dialogueController.GetPlayCount(EDialogueID.dialogue_sending_uber_coin) < 1) {
                    railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_sending_uber_coin, false);
                }
                break;
            case ObjectType.Mission:
                objectTypesForcedSpawnTicks[ObjectType.Mission] = spawnTick + UnityEngine.Random.Range(24, 44);
                break;
            case ObjectType.FloatEnemy:
                // Partner spawns do not reschedule, so only a main FloatEnemy spawn pushes its
                // forced tick forward.
                if(!isPartner) {
                    objectTypesForcedSpawnTicks[ObjectType.FloatEnemy] = spawnTick + UnityEngine.Random.Range(24, 44);
                }
                if(FastPlayerPrefs.GetInt(EDialogueID.dialogue_this_is_gator_bot + "PlayCount", 0) < 1) {
                    railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_this_is_gator_bot, false);
                }
                else {
                    // The first gator bot dialogue plays until its PlayCount preference is at
                    // least 1. After that the alternate line plays on 5 of 500 values, a 1%
                    // chance.
                    int altGatorSpawnPer = UnityEngine.Random.Range(0, 500);
                    if(altGatorSpawnPer <= 4) {
                        railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_another_gator_bot, false);
                    }
                }
                break;
            case ObjectType.FloatObstacle:
                if(!isPartner) {
                    objectTypesForcedSpawnTicks[ObjectType.FloatObstacle] = spawnTick + (railrider.input.isCharged ? UnityEngine.Random.Range(8, 12) : UnityEngine.Random.Range(4, 8));
                }
                // These area-specific tutorial lines play only until each one's PlayCount
                // preference reaches 1.
                if(railrider.mapTracker.currentArea == MapTracker.Area.FOREST && FastPlayerPrefs.GetInt(EDialogueID.dialogue_eyes_open + "PlayCount", 0) < 1) {
                    railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_eyes_open, false);
                }
                break;
            case ObjectType.Coin:
                if(railrider.mapTracker.currentArea == MapTracker.Area.FOREST && FastPlayerPrefs.GetInt(EDialogueID.dialogue_collect_power_coins + "PlayCount", 0) < 1) {
                    railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_collect_power_coins, false);
                }
                break;
            case ObjectType.Boost:
                if(railrider.mapTracker.currentArea == MapTracker.Area.CITY && FastPlayerPrefs.GetInt(EDialogueID.dialogue_boost_of_speed + "PlayCount", 0) < 1) {
                    railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_boost_of_speed, false);
                }
                break;
            case ObjectType.Power:
                if(railrider.mapTracker.currentArea == MapTracker.Area.CAVE && FastPlayerPrefs.GetInt(EDialogueID.dialogue_collect_orbs + "PlayCount", 0) < 1) {
                    railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_collect_orbs, false);
                }
                break;
            case ObjectType.Health:
                int healthPer = UnityEngine.Random.Range(0, 100);
                // The roll is 0–3 of 0–99, a 4% chance, and it only counts once Health_Ability is
                // unlocked.
                if(healthPer <= 3 && railrider.charComp.unlockManager.QueryUnlock(UNLOCKS.Health_Ability)) {
                    railrider.dialogueController.ShowDialogue(EDialogueID.dialogue_sending_health_packs, false);
                }
                break;
            default:
                break;
            }
        }

        return t;
    }

    public override void SetNextSpawnType(bool firstSpawn) {
        Railrider railrider = Railrider.Instance;
        // Tick parity picks the branch: even ticks are pickups, odd ticks are the main type or a
        // special pick.
        bool isOddSpawn = !(0 == spawnTick % 2);
        float pickFloat;

        if(firstSpawn) {
            nextSpawnType = mainObjectType;
        }
        else if(!isOddSpawn) {
            nextSpawnType = GetRateBasedCoinishPickupType();
        }
        else if(mainObjectType != ObjectType.Invalid && mainObjectType != lastEvenSpawnType) {
            nextSpawnType = mainObjectType;
        }
        else {
            // Check to see if we can spawn a special object (forced tick)
            int forcedTick;
            ObjectType chosenType = ObjectType.Invalid;
            // The enum is scanned in declaration order, and the first type whose forced tick is
            // set (>0), due and not avoided wins.
            foreach(ObjectType type in Enum.GetValues(typeof(ObjectType))) {
                forcedTick = objectTypesForcedSpawnTicks[type];
                if(forcedTick > 0 && forcedTick <= spawnTick) {
                   if(!railrider.charComp.ShouldAvoidSpawningObjectType(type)) {
                        chosenType = type;
                        break;
                    }
                }
            }
            // Check to see if we should overried this with a 'malicious path'
            bool isMaliciousPath = false;
            // A FixedObstacle replaces the pick when the chosen type is already FixedObstacle, or
            // on a roll of 80 or less. It also needs the next spawn point to be behind the active
            // stage's end and that stage's manager to contain FixedObstacle.
            if(chosenType == ObjectType.FixedObstacle || UnityEngine.Random.Range(0f, 100f) <= 80.0f) {
                if(null != railrider.fallingGuide.activeStage && railrider.fallingGuide.InterpIsBehind(nextSpawnInterp, railrider.fallingGuide.activeStage.interpEnd)) {
                    if(null != railrider.fallingGuide.activeStage.objectManager && railrider.fallingGuide.activeStage.objectManager.ObjectTypeIndexTable.ContainsKey(ObjectType.FixedObstacle)) {
                        nextSpawnType = ObjectType.FixedObstacle;
                        isMaliciousPath = true;
                    }
                }
            }

            // Pick a random object type based on various
            if(!isMaliciousPath) {
                if(chosenType != ObjectType.Invalid) {
                    nextSpawnType = chosenType;
                }
                else {
                    // If the random pick returns the same type as the previous pick, the main type
                    // is used instead.
                    ObjectType lastType = nextSpawnType;
                    nextSpawnType = objectManager.PickRandomObjectType(nextSpawnType, isOddSpawn);
                    if(lastType == nextSpawnType) // Default back to main
                        nextSpawnType = mainObjectType;
                }
            }
        }
        

        // Fix for recharge observation
        if(railrider.charComp.ShouldAvoidSpawningObjectType(nextSpawnType)) {
            // On odd ticks a roll above 75 (about 25%) falls back to the main type. Every other
            // case takes a rate-based pickup.
            if(isOddSpawn && UnityEngine.Random.Range(0f, 100f) > 75f)
                nextSpawnType = mainObjectType;
            else
                nextSpawnType = GetRateBasedCoinishPickupType();
        }

        bool shouldDoPartner = false;
        bool isPickupType = false;
        // Only a FloatObstacle main spawn can set this flag again below.
        _shouldAttackPlayer = false;
        switch(nextSpawnType) {
            case ObjectType.Boost:
                shouldDoPartner = true;
                break;
            case ObjectType.Coin:
            case ObjectType.Power:
            case ObjectType.Health:
            case ObjectType.Armor:
                isPickupType = true;
                shouldDoPartner = true;
                break;
            case ObjectType.Magnet:
            case ObjectType.UberCoin:
            case ObjectType.Mission:
                shouldDoPartner = true;
                break;
            case ObjectType.FloatEnemy:
                shouldDoPartner = true;
                break;
            case ObjectType.FloatObstacle:
                // A FloatObstacle attacks when the input is not charged, on a 50% roll, or once
                // the forced attack tick is reached. Each attack schedules the next forced attack
                // 3–6 ticks later. A non-attacking obstacle gets a partner instead.
                if(!railrider.input.isCharged || UnityEngine.Random.Range(0f, 100f) <= 50f || (_forceAttackOnTick > 0 && spawnTick >= _forceAttackOnTick)) {
                    _forceAttackOnTick = spawnTick + UnityEngine.Random.Range(3, 7);
                    _shouldAttackPlayer = true;
                }
                else {
                    shouldDoPartner = true;
                }
                break;
            default:
                partnerSpawnType = ObjectType.Invalid;
                break;
        }

        // For types that take a partner, this roll picks it. 0–15 gives a pickup, up to 77.5 gives
        // FloatObstacle, and up to 85 gives FloatEnemy. When the main type equals a band's type,
        // that band falls through; for example, main FloatObstacle with a roll of 40 gets
        // FloatEnemy.
        pickFloat = UnityEngine.Random.Range(0f, 100f);

        if(shouldDoPartner) {
            if(pickFloat <= 15.0f) {
                partnerSpawnType = GetRateBasedCoinishPickupType();
            }
            else if(pickFloat <= 77.5f && nextSpawnType != ObjectType.FloatObstacle) {
                partnerSpawnType = ObjectType.FloatObstacle;
            }
            else if(pickFloat <= (77.5f+7.5f) && nextSpawnType != ObjectType.FloatEnemy) {
                partnerSpawnType = ObjectType.FloatEnemy;
            }
            else {
                partnerSpawnType = ObjectType.Invalid;
            }
        }
        else {
            partnerSpawnType = ObjectType.Invalid;
        }

        // Avoid setting to thuse same as next, unless next is coin type and partner is different
        if(nextSpawnType == partnerSpawnType || railrider.charComp.ShouldAvoidSpawningObjectType(partnerSpawnType)) {
            ObjectType avoidedPartner = partnerSpawnType;
            partnerSpawnType = ObjectType.Invalid;
            switch(avoidedPartner) {
                case ObjectType.Boost:
                case ObjectType.Power:
                case ObjectType.Health:
                case ObjectType.Armor:
                case ObjectType.Magnet:
                case ObjectType.UberCoin:
                case ObjectType.Mission:
                        // We want a coin or a power, do the rate check again
                        ObjectType currentPerObject = ObjectType.Invalid;
                        if(UnityEngine.Random.Range(0f, 100f) <= 50f)
                            currentPerObject = ObjectType.Coin;
                        else
                            currentPerObject = ObjectType.Power;
                        for(int i=0; i<2; i++) {
                            pickFloat = UnityEngine.Random.Range(1f, 100f);
                            if(currentPerObject == ObjectType.Coin) {
                                if(pickFloat <= 100f*railrider.coinRateFactor) {
                                    partnerSpawnType = ObjectType.Coin;
                                    break;
                                }
                                else currentPerObject = ObjectType.Power;
                            }
                            else {
                                if(pickFloat <= 100f*railrider.powerOrbRateFactor) {
                                    partnerSpawnType = ObjectType.Power;
                                    break;
                                }
                                else currentPerObject = ObjectType.Coin;
                            }
                        }
                    break;
                default:
                    break;
            }
        }

        // Avoid setting next and partner to the same thing, or pairing coin, power and boost
        if(nextSpawnType == partnerSpawnType
        || ((nextSpawnType == ObjectType.Coin && partnerSpawnType == ObjectType.Power) || (nextSpawnType == ObjectType.Power && partnerSpawnType == ObjectType.Coin)) 
        || ((nextSpawnType == ObjectType.Boost && ((partnerSpawnType == ObjectType.Coin || partnerSpawnType == ObjectType.Power)) || (partnerSpawnType == ObjectType.Boost && (nextSpawnType == ObjectType.Coin || nextSpawnType == ObjectType.Power))))
        ) {
            // This also clears a re-rolled Coin or Power partner that landed beside a Coin, Power
            // or Boost main spawn.
            partnerSpawnType = ObjectType.Invalid;
        }

        // Check to see if we should generate the 'tight string'
        float tightStringChance = 100.0f*0.66667f;
        // The base chance is two thirds and is raised toward 100 by the rate factor; for example,
        // coinRateFactor 0.5 gives 66.667 + 16.667 = 83.333.
        if(nextSpawnType == ObjectType.Coin) {
            tightStringChance += (100.0f - tightStringChance) * railrider.coinRateFactor;
        }
        else if(nextSpawnType == ObjectType.Power) {
            tightStringChance += (100.0f - tightStringChance) * railrider.powerOrbRateFactor;
        }
        if(isPickupType) {
            if(partnerSpawnType == ObjectType.Invalid || partnerSpawnType == ObjectType.Coin || partnerSpawnType == ObjectType.Power) {
                if(UnityEngine.Random.Range(0f, 100f) <= tightStringChance)
                    tightString = true;
                else
                    tightString = false;
            }
            else {
                tightString = false;
            }
        }
        else {
            tightString = false;
        }

        // Negate the 'random not spiraling' if necessary
        if(!tightString && spawnCount > 1) {
            // Only non-tight strings with more than one object can skip spiraling. The chance is
            // one third, or two thirds when either the main spawn or the partner is a
            // FloatObstacle.
            if(UnityEngine.Random.Range(0f, 100f) <= (nextSpawnType != ObjectType.FloatObstacle && partnerSpawnType != ObjectType.FloatObstacle ? 0.33333f*100.0f : 0.66667f*100.0f)) { 
                randomNotSpiral = true;
            }
            else randomNotSpiral = false;
        }
        else randomNotSpiral = false;

        // The odd-tick type is stored in lastEvenSpawnType, which the odd-tick branch above reads
        // to alternate the main type.
        if(isOddSpawn) lastEvenSpawnType = nextSpawnType;
        else lastOddSpawnType = nextSpawnType;
    }
}
