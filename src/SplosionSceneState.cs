/// <summary>
/// Four scene states numbered 0 to 3, with Inactive as the zero default.
/// </summary>
public enum SplosionSceneState {
	Inactive,
	Idle,
	Heat,
	Splode
}
