/*
 * Spawns a costume's extra props onto the character skeleton and tracks them so they can be
 * removed later. Start builds two lookups: one from attachment type to a child path under the
 * Bip001 rig, and one from costume unlock to that costume's Attachment array. SpawnAttachments
 * instantiates each entry, parents it to its bone, zeroes its local transform, copies the bone's
 * layer and applies the given material. DestroyExistingAttachments destroys everything spawned so
 * far.
 */
using UnityEngine;
using P31RestKit;
using System.Collections.Generic;

public class AttachmentManager : MonoBehaviour 
{
	public List<GameObject> currentAttachments = new List<GameObject>();
	
	Dictionary<UNLOCKS, Attachment[]> suitAttachments;
	Dictionary<AttachmentType, string> bonePaths;
	public Attachments attachments;
	
	private void Start()
	{
		//build the dictionary of possible paths to bone parents for each attachment type
		bonePaths = new Dictionary<AttachmentType, string>();
		bonePaths.Add(AttachmentType.Helmet, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head");
		bonePaths.Add(AttachmentType.Right_Shoulder, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm");
		bonePaths.Add(AttachmentType.Left_Shoulder, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm");
		bonePaths.Add(AttachmentType.Right_Thigh, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 R Thigh");
		bonePaths.Add(AttachmentType.Left_Thigh, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 L Thigh");
		bonePaths.Add(AttachmentType.Spine, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
		
		//build the dictionary of all suits with associated attachments
		suitAttachments = new Dictionary<UNLOCKS, Attachment[]>();
		// Without an Attachments reference the suit map stays empty, so SpawnAttachments returns
		// at the ContainsKey check for every suit.
		if(attachments != null)
		{
			suitAttachments.Add(UNLOCKS.Regular_Costume, attachments.verticusAttachments);
			suitAttachments.Add(UNLOCKS.Alt_Costume, attachments.phoenixAttachments);
			suitAttachments.Add(UNLOCKS.Alt_Costume_Two, attachments.gaiaAttachements);
			suitAttachments.Add(UNLOCKS.Alt_Costume_Three, attachments.vulcanusAttachments);
			suitAttachments.Add(UNLOCKS.Alt_Costume_Four, attachments.icarusAttachments);
			suitAttachments.Add(UNLOCKS.Alt_Costume_Five, attachments.abysmAttachments);
			suitAttachments.Add(UNLOCKS.Alt_Costume_Verticlaus, attachments.verticlausAttachments);
		}		
	}
	
	public void SpawnAttachments(Transform model, UNLOCKS suitID, Material mat)
	{
		// Guards against calls made before Start has built the lookups.
		if(suitAttachments == null || bonePaths == null)
			return;
		
		if(!suitAttachments.ContainsKey(suitID))
			return;
		
		Attachment[] attachments = suitAttachments[suitID];
		
		if(attachments == null)
			return;
		
		//go through and spawn all the needed attachments
		for(int i = 0; i < attachments.Length; i++)
		{
			Attachment attachment = attachments[i];
			if(attachment != null)
			{
				GameObject attachmentObj = (GameObject)Instantiate(attachment.attachObject, Vector3.zero, Quaternion.identity);
				// Finds the bone by its slash-separated child path from the model root. A type
				// missing from bonePaths makes the dictionary indexer throw here.
				attachmentObj.transform.parent = model.FindChild(bonePaths[attachment.attachType]);
				
				// Reset after parenting, so the prop sits at the bone's pivot with no extra
				// rotation and unit scale.
				attachmentObj.transform.localPosition = Vector3.zero;
				attachmentObj.transform.localRotation = Quaternion.identity;
				attachmentObj.transform.localScale = Vector3.one;
				
				//have to recusrively handle layers to make the attachments work
				attachmentObj.SetLayerRecursively(attachmentObj.transform.parent.gameObject.layer);
				
				// Applies the suit material to the prefab's first child, so each attachment prefab
				// needs at least one child that has a renderer.
				attachmentObj.transform.GetChild(0).renderer.material = mat;
				currentAttachments.Add(attachmentObj);
			}
		}
	}
	
	public void DestroyExistingAttachments()
	{
		for(int i = 0; i < currentAttachments.Count; i++)
		{
			Destroy(currentAttachments[i]);
		}
		
		currentAttachments.Clear();
		currentAttachments = new List<GameObject>();
	}
}
