/// <summary>
/// Share targets spaced 100 apart, from Default 0 up to GameCenter 600.
/// </summary>
public enum ShareType {
	Default = 0,
	CameraRoll = 100,
	Email = 200,
	Message = 300,
	Facebook = 400,
	Twitter = 500,
	GameCenter = 600
}
