using UnityEngine;

/// <summary>
/// Places this transform on the falling guide at the rider's current interp, shifted by
/// interpOffset when it is non-zero. thinkType picks which update loop does this.
/// </summary>
public class RailriderSplineAttachment : MonoBehaviour
{
	public double interpOffset;

	public ThinkType thinkType;
	
	void Update ()
	{
		if (ThinkType.Update == thinkType)
			Think ();
	} // End Method: Update

	void FixedUpdate ()
	{
		if (ThinkType.FixedUpdate == thinkType)
			Think ();
	} // End Method: FixedUpdate

	void LateUpdate ()
	{
		if (ThinkType.LateUpdate == thinkType)
			Think ();
	} // End Method: LateUpdate
	
	void Think ()
	{
		Railrider r = Railrider.Instance;
		
		if (null == r || null == r.fallingGuide || null == r.movComp)
			return;
		
		// A zero offset skips IncrementInterp and uses the rider's interp as it is.
		if (0.0 == interpOffset)
		{
			r.fallingGuide.LoadTransform (r.movComp.interp, transform);
		} // End if
		else
		{
			r.fallingGuide.LoadTransform (r.fallingGuide.IncrementInterp (r.movComp.interp, interpOffset), transform);
		} // End else
	} // End Method: Think
} // End Class: RailriderSplineAttachment
