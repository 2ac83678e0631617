/*
 * Inspector-filled holder of each suit's attachment list. AttachmentManager.Start maps these
 * arrays to costume UNLOCKS keys.
 */
using UnityEngine;

public class Attachments : MonoBehaviour
{
	public Attachment[] verticusAttachments;
	public Attachment[] phoenixAttachments;
	public Attachment[] gaiaAttachements;
	public Attachment[] vulcanusAttachments;
	public Attachment[] icarusAttachments;
	public Attachment[] abysmAttachments;
	public Attachment[] verticlausAttachments;
}
