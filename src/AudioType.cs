/// <summary>
/// Four audio categories, Music, VO, Env and Effect, numbered 0 to 3.
/// </summary>
public enum AudioType {
	Music,
	VO,
	Env,
	Effect
}
