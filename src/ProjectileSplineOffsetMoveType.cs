/// <summary>
/// Two offset move types, with Default as the zero value.
/// </summary>
public enum ProjectileSplineOffsetMoveType {
	Default,
	Curve
}
