// The game's Weapon_Missile (missing from the decompile): the missile weapon, the only one the player is given.
public class Weapon_Missile : Weapon {
	/// <summary>
	/// This only overrides the type. All behaviour comes from Weapon.
	/// </summary>
	public override WeaponType GetWeaponType() {
		return WeaponType.Missile;
	}
}
