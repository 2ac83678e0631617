/*
 * Each time this object is enabled, deactivates the target and its children, at once or after a
 * random delay drawn from delayRange.
 */
using UnityEngine;

public class DisableOnEnable : MonoBehaviour {
	
	public Transform target;
    public bool delay;
    public Vector2 delayRange = Vector2.zero;

    void OnEnable()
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
            target.gameObject.DeactivateRecursively();
        }
    }
}
