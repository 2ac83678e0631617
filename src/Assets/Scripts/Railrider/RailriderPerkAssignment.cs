using UnityEngine;

public class RailriderPerkAssignment : MonoBehaviour 
{
	
	// Update is called once per frame
	void Update ()
	{
		// Press, hold and release are checked in that order, so one branch runs per frame.
		if (Input.GetMouseButtonDown(0))
		{
		}
		else if (Input.GetMouseButton(0))
		{
		}
		else if (Input.GetMouseButtonUp(0))
		{
		}
		
	}

	void OnGUI()
	{
	
	}
}
