using UnityEngine;
public class ReleaseChildren : MonoBehaviour
{
	public bool releaseOnAwake = false;
	public bool releaseOnStart = true;
	public bool destroyOnRelease = true;

	void Awake ()
	{
		if (true == releaseOnAwake)
		{
			ReleaseThem ();
		} // End if
	} // End Method: Awake

	void Start ()
	{
		if (true == releaseOnStart)
		{
			ReleaseThem ();
		} // End if
	} // End Method: Start
	
	/// <summary>
	/// The children stay in the scene as root objects; with destroyOnRelease this object is then
	/// removed without them.
	/// </summary>
	public void ReleaseThem ()
	{
		transform.DetachChildren ();
		
		if (true == destroyOnRelease)
		{
			Destroy (gameObject);
		} // End if
	} // End Method: ReleaseThem
} // End Class: ReleaseChildren
