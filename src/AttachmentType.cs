/// <summary>
/// Six attachment points, Helmet through Spine, with default values 0 to 5.
/// </summary>
public enum AttachmentType {
	Helmet,
	Right_Shoulder,
	Left_Shoulder,
	Right_Thigh,
	Left_Thigh,
	Spine
}
