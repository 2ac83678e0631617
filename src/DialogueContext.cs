/// <summary>
/// Ten dialogue contexts numbered 0 to 9, named in lowercase with underscores.
/// </summary>
public enum DialogueContext {
	max_multiplier,
	near_miss,
	breaking_personal_high_score,
	breaking_friends_high_score,
	destroying_mines,
	destroying_enemies,
	destroying_boss,
	collecting_coins_orbs,
	collecting_health_armor,
	take_damage
}
