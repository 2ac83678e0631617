/*
 * When this object is disabled, activates the target and its children, at once or after a random
 * delayRange delay.
 */
using UnityEngine;

public class EnableOnDisable : MonoBehaviour {
	
	public Transform target;
	public bool delay;
	public Vector2 delayRange = Vector2.zero;
	
	void OnDisable()
	{
		if(!delay)
		{
			Trigger();
		}
		else
		{
			Invoke("Trigger", Random.Range(delayRange.x, delayRange.y));
		}
	}
	
	void Trigger()
	{
		if(null != target)
		{
			target.gameObject.ActivateRecursively();
		}
	}
}
