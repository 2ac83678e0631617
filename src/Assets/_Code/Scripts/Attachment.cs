/*
 * Pairs a prefab to spawn with the skeleton slot it is parented to.
 */
using UnityEngine;

public class Attachment : MonoBehaviour {
	public GameObject attachObject;
	public AttachmentType attachType;
}
