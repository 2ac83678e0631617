// Stand-in for the game's missing Weapon_Missile: the missile weapon, the only one the player is given.
public class Weapon_Missile : Weapon {
	public override WeaponType GetWeaponType() {
		return WeaponType.Missile;
	}
}
