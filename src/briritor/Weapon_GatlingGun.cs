// The game's Weapon_GatlingGun (missing from the decompile): the gatling gun, never made available.
public class Weapon_GatlingGun : Weapon {
	/// <summary>
	/// This only overrides the type. All behaviour comes from Weapon.
	/// </summary>
	public override WeaponType GetWeaponType() {
		return WeaponType.Gatling;
	}
}
