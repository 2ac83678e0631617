using UnityEngine;

public class Modifier : MonoBehaviour
{
	[HideInInspector]
	public FallingGuide fg;
	public double interpBegin;
	public double interpEnd;
	public bool infinite;

	public virtual Vector3 GetOffset(double t)
	{
		return Vector3.zero;
	}
	public virtual void StartMod()
	{

	}
	/// <summary>
	/// Only a positive length moves the window, and it moves later. Begin 10 and end 20 with 5
	/// added become 15 and 25. Zero or negative leaves both unchanged.
	/// </summary>
	public virtual void EndMod(double lengthToAdd)
	{
		if (lengthToAdd > 0.0d)
		{ // Don't shorten the mod despite what the shortening actually is
			interpBegin += lengthToAdd;
			interpEnd += lengthToAdd;
		}
	}
}
