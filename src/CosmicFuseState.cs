/// <summary>
/// Fuse states numbered -1 to 3, with Inactive at -1 and Idle at zero.
/// </summary>
public enum CosmicFuseState {
	Inactive = -1,
	Idle,
	Carry,
	Toss,
	Explode
}
