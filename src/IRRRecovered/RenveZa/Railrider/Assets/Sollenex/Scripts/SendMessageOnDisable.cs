using UnityEngine;

public class SendMessageOnDisable : MonoBehaviour
{
	public Transform target;
	public string message;
	
	void OnDisable ()
	{
		// Unity's object check also skips a destroyed target. The target's GameObject is passed as
		// the argument, and having no receiver is not an error.
		if (target && false == string.IsNullOrEmpty (message))
		{
			target.gameObject.SendMessage (message, target.gameObject, SendMessageOptions.DontRequireReceiver);
		} // End if
	} // End Method: OnDisable
} // End Class: SendMessageOnDisable
