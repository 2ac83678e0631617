// Stand-in for the game's missing Weapon_GatlingGun: the gatling gun, never made available.
public class Weapon_GatlingGun : Weapon {
	public override WeaponType GetWeaponType() {
		return WeaponType.Gatling;
	}
}
