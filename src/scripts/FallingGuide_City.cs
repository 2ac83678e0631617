/*
 * Builds a random path of straight segments ahead of a tracker and recycles points as it advances.
 * Start seeds a ring of numSegments + 1 points at the tracker. GetNext picks each next point by
 * turning the heading a random yaw or choosing a new down-pitch. Lookups walk the ring from
 * _baseIndex, subtracting segment lengths from the interp. Think moves the oldest point to the
 * front once the tracker is a segment plus trailDistance past _baseInterp.
 */
using UnityEngine;

#pragma warning disable 219

public class FallingGuide_City : FallingGuide {
	
	public int numSegments = 5;
	public float segmentLength = 200.0f;
	public float minTurnAngle = 45.0f;
	public float maxTurnAngle = 90.0f;
	public float initialAngle = 45.0f;
	public float maxDownPitch = 90.0f;
	public float minDownPitch = 0.0f;
	public float chanceTurn = 0.5f; //50%
	public float smoothRange = 20.0f; //distance in which smoothing is used
	public Transform tracker;

	private struct SegmentPoint {
		public Vector3 position;
		public Vector3 heading;
	}
	private SegmentPoint[] _points;
	
	private Vector3 _heading;
	private float _pitch;
	/// <summary>
	/// Interp value at point _baseIndex; every lookup measures from here.
	/// </summary>
	private double _baseInterp;
	private int _baseIndex;
	private int _numPoints;
	
	public override void Awake() {
		base.Awake();
		Railrider rr = Railrider.Instance;
		if (null == tracker && null != rr)
			tracker = rr.movComp.transform;
	}

	public override void Start() {
		Railrider rr = Railrider.Instance;
		if (null == tracker && null != rr)
			tracker = rr.movComp.transform;
		if (!tracker)
			return;
		_pitch = initialAngle;
		_heading = new Vector3(0.0f, 0.0f, 1.0f);
		_numPoints = numSegments + 1;
		_points = new SegmentPoint[_numPoints];
		_points[0] = new SegmentPoint();
		_points[1] = new SegmentPoint();
		_points[0].position = tracker.position;
		_points[0].heading = _heading;
		// The first segment runs along +Z pitched down by initialAngle about the X axis.
		_points[1].position = _points[0].position + Quaternion.AngleAxis(initialAngle, new Vector3(1.0f, 0.0f, 0.0f)) * new Vector3(0.0f, 0.0f, segmentLength);
		for (int i = 2; i < _numPoints; i++) {
			_points[i] = new SegmentPoint();
			_points[i].position = GetNext(_points[i - 1].position);
			// Each point stores the heading of the segment leaving it, set after GetNext updates
			// _heading.
			_points[i - 1].heading = _heading;
		}
		_baseIndex = 0;
		_baseInterp = initialInterp;
		base.Start();
	}
	
	/// <summary>
	/// Gets the index of the segment and alters t to be relative to the returned segment
	/// </summary>
	/// <param name="t">
	/// A <see cref="System.Double"/>
	/// </param>
	/// <param name="idx">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	private bool GetSegmentIndex(ref double t, out int idx) {
		// Example: with 200-unit segments and t 250 past _baseInterp, the first segment is skipped
		// and t becomes 50/200 = 0.25 on the next.
		t = t - _baseInterp;
		
		double segmentLength = 1.0;
		int i = _baseIndex;
		int lastIdx = _baseIndex;
		bool done = false;
		for (int parsing = 0; parsing < numSegments; parsing++) {
			lastIdx = (i + 1) % _numPoints;
			segmentLength = (_points[lastIdx].position - _points[i].position).magnitude;
			// Once found, later passes recompute the same segment and leave t unchanged.
			done = segmentLength > t;
			if (!done) {
				t = t - segmentLength;
				i = lastIdx;
			}
		}
		// Beyond all segments t stays unscaled and false is returned; callers then give zero or
		// identity.
		if (done)
			t = t / segmentLength;
		idx = i;
		return done;
	}
	
	private bool GetSegment(ref double t, out Vector3 p0, out Vector3 p1) {
		int i;
		bool result = GetSegmentIndex(ref t, out i);
		p0 = _points[i].position;
		p1 = _points[(i + 1) % _numPoints].position;
		return result;
	}
	
	public override Vector3 GetSplinePosition(double t) {
		int i;
		if (!GetSegmentIndex(ref t, out i))
			return Vector3.zero;
		int next = (i + 1) % _numPoints;
		Vector3 retPos = MathS.Vector3Lerp(_points[i].position, _points[next].position , t);
		return retPos;
	}
	
	public override Quaternion GetSplineOrientation(double t) {
		Vector3 p0, p1;
		if (!GetSegment(ref t, out p0, out p1)) {
			return Quaternion.identity;
		}
		return Quaternion.LookRotation((p1 - p0).normalized);
	}
	
	public override void LoadTransform(double t, Transform trans) {
		trans.position = GetSplinePosition(t);
		trans.rotation = GetSplineOrientation(t);
	}
	
	public Vector3 GetTangent(double t) {
		int i;
		if (!GetSegmentIndex(ref t, out i)) {
			return Vector3.zero;
		}
		Vector3 heading = _points[i].heading;
		// The tangent is the heading turned a quarter turn in the horizontal plane.
		return new Vector3(heading.z, 0.0f, -heading.x);
	}
	
	protected override void DrawDebug() {
		if (null == _points) {
			return;
		}
		
		int i = _baseIndex;
		
		for (int p = 0; p < numSegments; p++) {
			Debug.DrawLine(_points[i].position, _points[(i + 1) % _numPoints].position);
			i = (i + 1) % _numPoints;
		}	
	}
	
	public override bool Think () {
		if (!base.Think()) {
			return false;
		}
		
		RailriderBase rb = tracker.GetComponent<RailriderBase>();
		int next = (_baseIndex + 1) % _numPoints;
		float mag = (_points[_baseIndex].position - _points[next].position).magnitude;
		// With base 0, segment 200 and trailDistance 10, the ring advances only once interp
		// exceeds 210.
		if (rb.interp - _baseInterp - mag - trailDistance > 0.0) {
			_baseInterp += mag;
			int lastIdx;
			if (_baseIndex != 0) lastIdx = _baseIndex - 1;
			else lastIdx = _numPoints - 1;
			// The oldest point is overwritten by the point after the newest, so the ring keeps
			// extending forward.
			_points[_baseIndex].position = GetNext(_points[lastIdx].position);
			_points[lastIdx].heading = _heading;
			_baseIndex = (_baseIndex + 1) % _numPoints;
		}
		
		return true;
	}
	
	private Vector3 GetNext(Vector3 last) {
		if (Random.value < chanceTurn) {
			float ang = minTurnAngle + (maxTurnAngle - minTurnAngle) * Random.value;
			if (Random.value < 0.5f)
				ang *= -1.0f;
			_heading = Quaternion.AngleAxis(ang, Vector3.up) * _heading;
			_heading.y = 0.0f;
			_heading.Normalize();
		} else {
			_pitch = minDownPitch + (maxDownPitch - minDownPitch) * Random.value;
		}
		// Pitch turns about the horizontal axis perpendicular to the heading; when a turn is
		// chosen the previous pitch is reused.
		return last + Quaternion.AngleAxis(_pitch, new Vector3(_heading.z, 0f, - _heading.x)) * _heading * segmentLength;
	}
	
	/// <summary>
	/// Strict, so a tracker exactly at an interp is not yet past it.
	/// </summary>
	public override bool InterpIsBehind(double interp1, double interp2) {
		return interp1 < interp2;
	}
	
}

#pragma warning restore 219
