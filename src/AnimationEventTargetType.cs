/// <summary>
/// Animation event targets, numbered from 0: PlayerModel 0, InputAnimRef 1, CameraAnimRef 2.
/// </summary>
public enum AnimationEventTargetType {
	PlayerModel,
	InputAnimRef,
	CameraAnimRef
}
