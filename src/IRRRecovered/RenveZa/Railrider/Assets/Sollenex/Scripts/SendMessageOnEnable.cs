using UnityEngine;

public class SendMessageOnEnable : MonoBehaviour
{
	public Transform target;
	public string message;
	
	void OnEnable ()
	{
		// Same as on disable: a destroyed target or an empty message sends nothing.
		if (target && false == string.IsNullOrEmpty (message))
		{
			target.gameObject.SendMessage (message, target.gameObject, SendMessageOptions.DontRequireReceiver);
		} // End if
	} // End Method: OnEnable
} // End Class: SendMessageOnEnable
