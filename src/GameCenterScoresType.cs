/// <summary>
/// Fourteen score kinds numbered 0 to 13, with Invalid at -1; MAX and Count both equal 14, one past
/// the last real kind.
/// </summary>
public enum GameCenterScoresType {
	Invalid = -1,
	PlayerScore,
	PlayerDistance,
	FriendScore_Today,
	FriendScore_Week,
	FriendScore_AllTime,
	FriendDistance_Today,
	FriendDistance_Week,
	FriendDistance_AllTime,
	OverallScore_Today,
	OverallScore_Week,
	OverallScore_AllTime,
	OverallDistance_Today,
	OverallDistance_Week,
	OverallDistance_AllTime,
	MAX,
	Count = MAX
}
