// Stand-in for the game's missing Weapon_Laser: the laser weapon, never made available.
public class Weapon_Laser : Weapon {
	public override WeaponType GetWeaponType() {
		return WeaponType.Laser;
	}
}
