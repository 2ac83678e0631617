using UnityEngine;

/// <summary>Adds a local offset based on a weird gyroscoping pattern, perhaps ideal for asteroids and maybe... for some reason, also bullet paths at a stretch.</summary>
public class Modifier_Gyro : Modifier
{
	/// <summary>The length to stretch the gyro pattern.</summary>
	public float gyroSize = 0f;
	/// <summary>The time, in seconds, to interpolate an expanding gyro pattern at the start of its lifetime.</summary>
	public float smoothLength = 0f;
	/// <summary>pretty sure x is yawspeed and y is pitchspeed</summary>
	public Vector2 gyroSpeed = new Vector2(0f, 0f);
	
	/// <summary>use this method to specify how an <see cref="Modifier"/> behaves in a mathematical sense<br/>
	/// for example, the default constructor has y = 0 x t<br/>
	/// dynamic changes to a modifier that describe its behavior over its lifetime in relation to its spline should be made here</summary>
	public override Vector3 GetOffset(double t)
	{
		// A finite modifier gives no offset outside its interp range, and there is none without
		// fg.
		if (null == this.fg || (false == this.infinite && (t < this.interpBegin || t > this.interpEnd)))
		{
			return Vector3.zero;
		}

		var currentSize = gyroSize;
		if (smoothLength > 0f)
		{
			if (System.Math.Abs(t-this.interpBegin) < smoothLength)
			{
				// The size ramps up over smoothLength after interpBegin and down before interpEnd,
				// e.g. smoothLength 10 at 5 past the start gives half of gyroSize.
				currentSize = (float)MathS.Lerp(0.00001d, gyroSize, (t - this.interpBegin) / smoothLength);
			}
			else if (System.Math.Abs(t-this.interpEnd) < smoothLength)
			{
				currentSize = (float)MathS.Lerp(0.00001d, gyroSize, (this.interpEnd - t) / smoothLength);
			}
		}

		var rr = Railrider.Instance;
		var tang = this.fg.GetSplineTangent(t).normalized*currentSize;
		Debug.DrawRay(rr.modComp.transform.position, tang, Color.green);

		// Both angles grow linearly with t and are in degrees, as Quaternion.Euler expects.
		var yaw = (float)(t*gyroSpeed.x);
		var pitch = (float)(t*gyroSpeed.y);
		tang = Quaternion.Euler(yaw, pitch, 0f) * tang;
		Debug.DrawRay(rr.modComp.transform.position, tang, Color.red);

		var upAxis = this.fg.GetRawSplineOrientation(t) * Vector3.forward;//NOT normalized
		Debug.DrawRay(rr.modComp.transform.position, upAxis, Color.blue);

		// Removes the part along upAxis, so the offset lies in the plane perpendicular to it.
		tang -= Vector3.Project(tang, upAxis);
		Debug.DrawRay(rr.modComp.transform.position, upAxis, Color.magenta);
		
		return tang;
	}
}
