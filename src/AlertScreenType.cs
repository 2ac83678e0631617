/// <summary>
/// Alert screen kinds; Invalid is -1, so ConnectWithFacebook is 0.
/// </summary>
public enum AlertScreenType {
	Invalid = -1,
	ConnectWithFacebook
}
