using UnityEngine;

public class SimpleAttach : MonoBehaviour
{
	public Transform attachTo;
	
	void Update ()
	{
		if (ThinkType.Update == thinkType)
		{
			Think ();
		} // End if
	} // End Method: Update	

	void FixedUpdate ()
	{
		if (thinkType == ThinkType.FixedUpdate)
		{
			Think ();
		} // End if
	} // End Method: FixedUpdate

	void LateUpdate ()
	{
		if (thinkType == ThinkType.LateUpdate)
		{
			Think ();
		} // End if
	} // End Method: LateUpdate
	
	
	public ThinkType thinkType;

	/// <summary>
	/// Copies world position and rotation, not scale. Choosing LateUpdate makes it follow the
	/// target after that frame's Update movement.
	/// </summary>
	void Think ()
	{
		if (null != attachTo)
		{
			transform.position = attachTo.position;
			transform.rotation = attachTo.rotation;
		} // End if
	} // End Method: Think
} // End Class: SimpleAttach
