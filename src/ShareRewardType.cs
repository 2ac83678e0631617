/// <summary>
/// Two share reward kinds, with Coin as 0 and PowerOrb as 1.
/// </summary>
public enum ShareRewardType {
	Coin,
	PowerOrb
}
