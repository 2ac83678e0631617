// The game's Weapon_FlameThrower (missing from the decompile): the flame thrower, never made available.
public class Weapon_FlameThrower : Weapon {
	/// <summary>
	/// This only overrides the type. All behaviour comes from Weapon.
	/// </summary>
	public override WeaponType GetWeaponType() {
		return WeaponType.FlameThrower;
	}
}
