using UnityEngine;

/// <summary>this component allows GameObject swapping</summary>
public class ObjectSwapper : MonoBehaviour
{
	/// <summary>The first GameObject to use.</summary>
	public Transform objectA;
	/// <summary>The second GameObject to use.</summary>
	public Transform objectB;
	
	/// <summary>When the instance is enabled.<br/></summary>
	void OnEnable ()
	{
		// Every enable resets to A active and B inactive, whatever swaps came before.
		if (objectA)
		{
			objectA.gameObject.ActivateRecursively();
		}
		if (objectB)
		{
			objectB.gameObject.DeactivateRecursively();
		}
	}
	
	/// <summary>Toggles which object is active/inactive.<br/></summary>
	public void Swap ()
	{
		// This always turns A off and B on; calling it again does not swap back.
		if (objectA)
		{
			objectA.gameObject.DeactivateRecursively();
		}
		if (objectB)
		{
			objectB.gameObject.ActivateRecursively();
		}
	}
}
