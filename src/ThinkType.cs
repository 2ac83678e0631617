/// <summary>
/// Four update hook choices numbered 0 to 3, with Update as the default.
/// </summary>
public enum ThinkType {
	Update,
	LateUpdate,
	FixedUpdate,
	OnGUI
}
