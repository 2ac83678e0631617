// The game's UnlockManager (missing from the decompile): the table of every shop unlock (upgrades, charges, suits, real-money packs), indexed by UNLOCKS.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The table is filled by the constructor and read by AbilityManager.
/// </summary>
public class UnlockManager {
	/// <summary>
	/// Add fills each item's slot by id, and the lookups below index it directly, so an id must be
	/// added before it is queried.
	/// </summary>
	public UnlockItem[] unlocks = new UnlockItem[(int)UNLOCKS.Count];
	public Dictionary<UNLOCKS, SUIT_ABILITY> suitAbilities = new Dictionary<UNLOCKS, SUIT_ABILITY>();

	/// <summary>
	/// Stage n of an upgrade costs upgradeCosts[n - 1] in PurchasedUnlock: raising Armor_Ability to
	/// stage 3 costs 5000 coins.
	/// </summary>
	static readonly int[] upgradeCosts = { 1000, 2500, 5000, 10000, 20000 };
	static readonly int[] suitCosts = { 250, 500, 1000, 2000, 4000 };
	/// <summary>
	/// AbilityManager.StageValue casts Armor_Ability's stage value to int, so armor stage 2 gives a
	/// capacity of 2.
	/// </summary>
	static readonly float[] levels = { 1, 2, 3, 4, 5 };

	public UnlockManager() {
		CATEGORY up = CATEGORY.UPGRADES, suit = CATEGORY.COSTUMES;
		CURRENCY_TYPE coins = CURRENCY_TYPE.COINS, orbs = CURRENCY_TYPE.POWER;
		UNLOCKS none = UNLOCKS.Invalid;

		Add(new UnlockItem("Health", UNLOCKS.Health_Ability, 500, "Survive a hit", "icon_health"), up, coins, none);
		// Four stages priced by their own array; with Health owned and this item at stage 0,
		// AbilityManager gives a health capacity of 1, and stage 1 has the value 2.
		Multi(UNLOCKS.Health_Bar, "Health Bar", "icon_health_bar", up, coins, UNLOCKS.Health_Ability, new int[] { 1000, 2500, 5000, 10000 }, new float[] { 2, 3, 4, 5 }, null, "Holds {0} health", 0);
		Add(new UnlockItem("Health Regenerator", UNLOCKS.Health_BarRegen, 500, "Lost health regenerates", "icon_health_regen"), up, orbs, UNLOCKS.Health_Ability);
		Multi(UNLOCKS.Armor_Ability, "Armor", "icon_armor", up, coins, none, upgradeCosts, levels, null, "Holds {0} armor", 0).stageRefillCosts = new int[] { 150, 150, 150, 150, 150 };
		Add(new UnlockItem("Armor Bar", UNLOCKS.Armor_Bar, 0, "Armor capacity", "icon_armor_bar"), up, coins, none).isHidden = true;
		// Consumable; PurchasedUnlock refuses it while armor is missing or full, and otherwise
		// adds one armor.
		Add(new ConsumableUnlock("Armor Repair", UNLOCKS.Armor_Repair, 150, "Repairs one armor", "icon_armor_repair"), CATEGORY.CHARGES, coins, none);
		UnlockItem missile = Add(new UnlockItem("Missiles", UNLOCKS.Shoot_Missile, 2500, "Shoots what lies ahead", "icon_missile"), up, coins, none);
		// Base missile values: 10 s of use and 30 s of recharge, which the stages below raise and
		// cut.
		missile.unlockDuration = 10.0f;
		missile.unlockRecharge = 30.0f;
		Multi(UNLOCKS.Shoot_Duration, "Missile Duration", "icon_missile_duration", up, coins, UNLOCKS.Shoot_Missile, upgradeCosts, new float[] { 12, 14, 16, 18, 20 }, null, "Missiles last {0} s", 0);
		Multi(UNLOCKS.Shoot_Recharge, "Missile Recharge", "icon_missile_recharge", up, coins, UNLOCKS.Shoot_Missile, upgradeCosts, new float[] { 27, 24, 21, 18, 15 }, null, "Missiles recharge in {0} s", 0);
		Add(new UnlockItem("Star Coin", UNLOCKS.Uber_Coin, 1000, "Star coins appear", "icon_uber"), up, coins, none);
		// Passes startStage 1, as no other multi-stage item here does except
		// Pickup_Magnet_Upgrade.
		Multi(UNLOCKS.Uber_Upgrade, "Star Coin Duration", "icon_uber_upgrade", up, coins, UNLOCKS.Uber_Coin, upgradeCosts, new float[] { 5, 6, 7, 8, 10 }, null, "Star coins last {0} s", 1);
		Add(new UnlockItem("Magnet", UNLOCKS.Pickup_Magnet, 1000, "Magnets appear", "icon_magnet"), up, coins, none);
		Multi(UNLOCKS.Pickup_Magnet_Upgrade, "Magnet Duration", "icon_magnet_upgrade", up, coins, UNLOCKS.Pickup_Magnet, upgradeCosts, new float[] { 5, 6, 7, 8, 10 }, null, "Magnets last {0} s", 1);

		Add(new UnlockItem("Verticus", UNLOCKS.Regular_Costume, -1, "The standard suit", "icon_suit_regular"), suit, orbs, none);
		// Values fall with each stage: stage 1 reads "Continues cost less (2.25)".
		Multi(UNLOCKS.Alt_Costume, "Phoenix", "icon_suit_phoenix", suit, orbs, none, suitCosts, new float[] { 2.25f, 2.0f, 1.75f, 1.5f, 1.25f }, null, "Continues cost less ({0})", 0);
		Multi(UNLOCKS.Alt_Costume_Two, "Gaia", "icon_suit_gaia", suit, orbs, none, suitCosts, levels, null, "{0} extra health", 0);
		// The second array fills {1}: stage 1 reads "Missiles last x1.1, recharge x0.95".
		Multi(UNLOCKS.Alt_Costume_Three, "Vulcanus", "icon_suit_vulcanus", suit, orbs, none, suitCosts, new float[] { 1.1f, 1.2f, 1.3f, 1.4f, 1.5f }, new float[] { 0.95f, 0.9f, 0.85f, 0.8f, 0.75f }, "Missiles last x{0}, recharge x{1}", 0);
		Multi(UNLOCKS.Alt_Costume_Four, "Icarus", "icon_suit_icarus", suit, orbs, none, suitCosts, new float[] { 1.02f, 1.04f, 1.06f, 1.08f, 1.1f }, new float[] { 1.05f, 1.1f, 1.15f, 1.2f, 1.25f }, "Speed x{0}, agility x{1}", 0);
		Multi(UNLOCKS.Alt_Costume_Five, "Abysm", "icon_suit_abysm", suit, orbs, none, suitCosts, new float[] { 2, 2, 2, 2, 2 }, new float[] { 5, 10, 15, 20, 25 }, "Multiplier x{0} at least, {1} more at most", 0);
		Multi(UNLOCKS.Alt_Costume_Six, "Wraith", "icon_suit_wraith", suit, orbs, none, suitCosts, new float[] { 1.1f, 1.2f, 1.3f, 1.4f, 1.5f }, null, "Agility x{0}", 0);
		Multi(UNLOCKS.Alt_Costume_Seven, "Colossus", "icon_suit_colossus", suit, orbs, none, suitCosts, levels, null, "{0} extra armor", 0);
		Multi(UNLOCKS.Alt_Costume_Verticlaus, "Verticlaus", "icon_suit_verticlaus", suit, orbs, none, suitCosts, levels, null, "Season's greetings", 0);

		Multi(UNLOCKS.Recovery_Duration, "Bonus Bar", "icon_recovery", up, coins, none, upgradeCosts, levels, null, "Bonus bar level {0}", 0);
		Multi(UNLOCKS.Recovery_Time, "Bonus Bar Regen", "icon_recovery_regen", up, coins, none, upgradeCosts, levels, null, "Bonus bar refills faster ({0})", 0);
		Add(new ConsumableUnlock("Bonus Bar Refill", UNLOCKS.Recovery_Refill, 2000, "Fills the bonus bar", "icon_recovery_refill"), CATEGORY.CHARGES, coins, none);

		// Real money: hidden from the shop lists, granted only through the callers' IAP paths. coinCost is the amount a pack gives.
		Add(new PurchaseUnlock("Coin Doubler", UNLOCKS.Purchase_Coin_Doubler, 2, "Doubles collected coins", "icon_coin_doubler"), CATEGORY.PURCHASES, coins, none).isHidden = true;
		Add(new PurchaseUnlock("Orb Doubler", UNLOCKS.Purchase_Orb_Doubler, 2, "Doubles collected orbs", "icon_orb_doubler"), CATEGORY.PURCHASES, orbs, none).isHidden = true;
		// Paid in coins despite its category: PurchasedUnlock charges 5000 coins and then adds 50
		// orbs.
		Add(new ConsumableUnlock("50 Orbs", UNLOCKS.Transfer_Coins_To_50_Orbs, 5000, "Trade 5,000 coins for 50 orbs", "icon_coins_to_orbs"), CATEGORY.PURCHASES, coins, none);
		// Amounts in id order from Purchase_Small_Coin, five coin packs and then six orb packs;
		// this needs the enum to list them consecutively in that order, with Purchase_Small_Orb
		// sixth.
		int[] packs = { 4000, 15000, 40000, 120000, 300000, 300, 1000, 2500, 20000, 50000, 100000 };
		for (int i = 0; i < packs.Length; i++) {
			UNLOCKS id = UNLOCKS.Purchase_Small_Coin + i;
			CURRENCY_TYPE gives = id < UNLOCKS.Purchase_Small_Orb ? coins : orbs;
			// Gives names such as "15,000 Coins" with English separators, since N0 follows the
			// current culture; coinCost holds the amount PurchasedUnlock adds, not a price.
			Add(new PurchaseUnlock(packs[i].ToString("N0") + (gives == coins ? " Coins" : " Orbs"), id, packs[i], string.Empty, "icon_" + id), CATEGORY.PURCHASES, gives, none).isHidden = true;
		}

		// The second naming scheme's ids: records that nothing sells.
		for (UNLOCKS id = UNLOCKS.Cost_Sheild; id < UNLOCKS.Count; id++) {
			// Five-stage records named after the enum value, with no icon, on the shared cost
			// ladder with values 1 to 5.
			Multi(id, id.ToString(), string.Empty, up, coins, none, upgradeCosts, levels, null, "{0}", 0).isHidden = true;
		}

		suitAbilities[UNLOCKS.Regular_Costume] = SUIT_ABILITY.NO_ABILITY;
		suitAbilities[UNLOCKS.Alt_Costume] = SUIT_ABILITY.LESS_CONTINUE;
		suitAbilities[UNLOCKS.Alt_Costume_Two] = SUIT_ABILITY.HEALTH;
		suitAbilities[UNLOCKS.Alt_Costume_Three] = SUIT_ABILITY.WEAPON;
		suitAbilities[UNLOCKS.Alt_Costume_Four] = SUIT_ABILITY.SPEED;
		suitAbilities[UNLOCKS.Alt_Costume_Five] = SUIT_ABILITY.MULTIPLIER;
		suitAbilities[UNLOCKS.Alt_Costume_Six] = SUIT_ABILITY.AGILITY;
		suitAbilities[UNLOCKS.Alt_Costume_Seven] = SUIT_ABILITY.ARMOR;
		suitAbilities[UNLOCKS.Alt_Costume_Verticlaus] = SUIT_ABILITY.NO_ABILITY;
	}

	/// <summary>
	/// Restores the saved unlocked flag of items that are not multi-stage and stores the item at
	/// its id's slot, replacing any earlier item with that id; it returns the item so callers can
	/// set more fields.
	/// </summary>
	UnlockItem Add(UnlockItem unlock, CATEGORY category, CURRENCY_TYPE currency, UNLOCKS dependantID) {
		unlock.shopCategory = category;
		unlock.currencyType = currency;
		unlock.dependantID = dependantID;
		unlock.linkedUnlock = UNLOCKS.Invalid;
		// one-time items save their state but do not read it back
		if (unlock.GetUnlockType() != UNLOCKTYPE.MULTISTAGE && FastPlayerPrefs.GetBool(unlock.id.ToString(), false)) {
			unlock.isUnlocked = true;
		}
		unlocks[(int)unlock.id] = unlock;
		return unlock;
	}

	/// <summary>
	/// The stage count is costs.Length, so values (and secondValues when given) must be at least as
	/// long; Health_Bar gets four descriptions, "Holds 2 health" to "Holds 5 health".
	/// </summary>
	MultiStageUnlock Multi(UNLOCKS id, string name, string icon, CATEGORY category, CURRENCY_TYPE currency, UNLOCKS dependantID,
		int[] costs, float[] values, float[] secondValues, string description, int startStage) {
		string[] descriptions = new string[costs.Length];
		UNLOCKS[] stageIDs = new UNLOCKS[costs.Length];
		for (int i = 0; i < costs.Length; i++) {
			// Without secondValues, {1} gets 0, which one-value templates ignore.
			descriptions[i] = string.Format(description, values[i], null == secondValues ? 0 : secondValues[i]);
			stageIDs[i] = id;
		}
		MultiStageUnlock unlock = new MultiStageUnlock(name, id, costs, descriptions, values, secondValues, icon, costs.Length, startStage, Mathf.Max(1, startStage));
		unlock.stageIDs = stageIDs;
		Add(unlock, category, currency, dependantID);
		return unlock;
	}

	/// <summary>
	/// A multi-stage item counts as owned from stage 1, a one-time item once its unlocked flag is
	/// set.
	/// </summary>
	public bool QueryUnlock(UNLOCKS id) {
		MultiStageUnlock multi = unlocks[(int)id] as MultiStageUnlock;
		return unlocks[(int)id].unlocked || (null != multi && multi.currentStage > 0);
	}

	public int GetCurrentUnlockedStage(UNLOCKS id) {
		MultiStageUnlock multi = unlocks[(int)id] as MultiStageUnlock;
		return null != multi ? multi.currentStage : (unlocks[(int)id].unlocked ? 1 : 0);
	}

	// The callers have already raised a multi-stage item's stage (or set a one-time item unlocked); this charges the price of
	// that stage unless it was free or real money, applies consumables and packs, and refreshes the character.
	public UnlockItem PurchasedUnlock(UNLOCKS id, bool freeOrRealMoney, bool showHype) {
		UnlockItem unlock = unlocks[(int)id];
		MultiStageUnlock multi = unlock as MultiStageUnlock;
		Railrider rr = Railrider.Instance;
		RailriderCharacter charComp = rr.charComp;
		// Null until Armor_Ability is bought; AbilityManager keeps the key with a null value, so
		// the lookup does not throw.
		Ability armor = charComp.abilityManager.abilities[AbilityType.Armor];
		// real-money items come only with freeOrRealMoney; an armor repair needs armor to repair
		if ((!freeOrRealMoney && unlock.GetUnlockType() == UNLOCKTYPE.PURCHASE) ||
			(id == UNLOCKS.Armor_Repair && (null == armor || armor.amount >= armor.maxAmount))) {
			// A refused purchase returns before any charge, effect, refresh or counting.
			return unlock;
		}

		// A multi-stage item charges the stage the caller already moved to: Armor raised from 1 to
		// 2 costs stageCosts[1], 2500 coins, and stage 0 costs nothing.
		int cost = null == multi ? unlock.coinCost : (multi.currentStage > 0 ? multi.stageCosts[multi.currentStage - 1] : 0);
		if (!freeOrRealMoney) {
			switch (unlock.currencyType) {
				case CURRENCY_TYPE.COINS: rr.RemoveCoins(cost, unlock.sName); break;
				case CURRENCY_TYPE.POWER: rr.RemovePowerOrbs(cost, unlock.sName); break;
				case CURRENCY_TYPE.HEALTH: rr.RemoveHealthOrbs(cost, unlock.sName); break;
				case CURRENCY_TYPE.ARMOR: rr.RemoveArmorShards(cost, unlock.sName); break;
			}
		}

		if (id == UNLOCKS.Armor_Repair) {
			armor.amount++;
		} else if (id == UNLOCKS.Recovery_Refill) {
			rr.AddRecovery(rr.recoveryCapFloat);
		} else if (id == UNLOCKS.Transfer_Coins_To_50_Orbs) {
			rr.AddPowerOrbs(50, "Transfer", true, true, true);
		} else if (id >= UNLOCKS.Purchase_Small_Coin && id <= UNLOCKS.Purchase_XXXL_Orb) {
			if (CURRENCY_TYPE.COINS == unlock.currencyType) {
				rr.AddCoins(unlock.coinCost, "Purchase", true, true, true);
			} else {
				rr.AddPowerOrbs(unlock.coinCost, "Purchase", true, true, true);
			}
		} else if (null == multi && unlock.GetUnlockType() != UNLOCKTYPE.CONSUMABLE) {
			unlock.unlocked = true;
		}

		// Abilities refresh first (this creates the armor ability after its first purchase), then
		// the character's unlocks and the recovery regen and stage.
		charComp.abilityManager.UpdateAbilities();
		charComp.UpdateAvailableUnlocks();
		rr.UpdateRecoveryRegenPerSecond();
		rr.UpdateRecoveryStage();
		// Counts every purchase that gets past the guard, free and real-money ones included.
		FastPlayerPrefs.SetInt("purchaseCount", FastPlayerPrefs.GetInt("purchaseCount", 0) + 1);
		FastPlayerPrefs.Save();
		FlurryBinding.logEvent("Unlock Purchased - " + id, false);
		if (showHype) {
			rr.StartCoroutine(rr.displayMessage(unlock.sName + "!", 2.0f));
		}
		return unlock;
	}

	// Suit counterpart of Railrider.UpdatePurchaserType: the number of suits owned, logged when it changes or when forced.
	public void UpdateSuitPurchaserType(bool forceLog) {
		int suits = 0;
		// Counts suits from Alt_Costume through Alt_Costume_Verticlaus, assuming consecutive ids;
		// the regular suit is never counted.
		for (UNLOCKS id = UNLOCKS.Alt_Costume; id <= UNLOCKS.Alt_Costume_Verticlaus; id++) {
			if (QueryUnlock(id)) {
				suits++;
			}
		}
		// Logs only when forced or when the count changes: a first suit moves it from 0 to 1 and
		// logs the "Any" segment.
		if (forceLog || suits != FastPlayerPrefs.GetInt("suitPurchaserType", 0)) {
			FastPlayerPrefs.SetInt("suitPurchaserType", suits);
			Dictionary<string, string> paramDict = new Dictionary<string, string>();
			paramDict.Add("Suits", suits.ToString("F0"));
			FlurryBinding.logEventWithParameters("Player Segment - Suit Purchaser Type - " + (0 == suits ? "Never" : "Any"), paramDict, false);
		}
	}

	// USD price of the real-money items, for stores in other currencies.
	public float GetDefaultPriceForUnlock(UNLOCKS id) {
		// Same-size coin and orb packs share a price; any unlisted id returns 0.
		switch (id) {
			case UNLOCKS.Purchase_Small_Coin: case UNLOCKS.Purchase_Small_Orb: return 0.99f;
			case UNLOCKS.Purchase_Medium_Coin: case UNLOCKS.Purchase_Medium_Orb: return 1.99f;
			case UNLOCKS.Purchase_Coin_Doubler: case UNLOCKS.Purchase_Orb_Doubler: return 2.99f;
			case UNLOCKS.Purchase_Large_Coin: case UNLOCKS.Purchase_Large_Orb: return 4.99f;
			case UNLOCKS.Purchase_XL_Coin: case UNLOCKS.Purchase_XL_Orb: return 9.99f;
			case UNLOCKS.Purchase_Wholesale_Coin: case UNLOCKS.Purchase_Wholesale_Orb: return 19.99f;
			case UNLOCKS.Purchase_XXXL_Orb: return 49.99f;
		}
		return 0.0f;
	}
}
