// The game's Weapon_Laser (missing from the decompile): the laser weapon, never made available.
public class Weapon_Laser : Weapon {
	/// <summary>
	/// This only overrides the type. All behaviour comes from Weapon.
	/// </summary>
	public override WeaponType GetWeaponType() {
		return WeaponType.Laser;
	}
}
