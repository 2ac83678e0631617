/// <summary>
/// Ability kinds; Invalid is -1, so Health is 0 and Punch is 5.
/// </summary>
public enum AbilityType {
	Invalid = -1,
	Health,
	Armor,
	Gaia,
	Colossus,
	Shoot,
	Punch
}
