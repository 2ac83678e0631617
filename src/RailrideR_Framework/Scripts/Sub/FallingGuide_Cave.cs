/*
 * Places the rider on a vertical line, using the interp value directly as the Y coordinate with an
 * identity orientation. The above-ground, city and cloud checks all return false. Think goes on
 * only while the base check passes and Awake found a tracker transform.
 */
using UnityEngine;

#pragma warning disable 168

public class FallingGuide_Cave : FallingGuide {
	public float cloudLength = 1000.0f;
	public float cityLength = 1500.0f;
	

	private Transform _tracker;

	
	private Vector3[] _centers;
	private int _topIndex;
	private float _subLength;
	private float _cloudGap;
			
	public override void Awake() {
		base.Awake();
		Railrider rr = Railrider.Instance;
		if (null == _tracker && null != rr)
			_tracker = rr.modComp.transform;
	}
	
	public override void Start() {
		base.Start();
	}

	public bool IsAboveGround() {
		return false;
	}

	public bool IsInCity() {
		return false;
	}
	
	public bool IsInClouds() {
		return false;
	}
	
	public override bool Think() {
		if (!base.Think() || !_tracker)
			return false;
		
		return true;
	}	
	
	public override Vector3 GetSplinePosition(double t) {
		// Example: t = 250 gives (0, 250, 0), with x and z always zero.
		return new Vector3(0.0f, (float)t, 0.0f);
	}
	
	public override Quaternion GetSplineOrientation(double t) {
		return Quaternion.identity;
	}
	
	public override void LoadTransform(double t, Transform trans) {
		trans.position = GetSplinePosition(t);
		trans.rotation = GetSplineOrientation(t);
	}
	
	protected override void DrawDebug() {
		
	}
	
	public override bool InterpIsBehind(double interp1, double interp2) {
		// Strict comparison, so equal interps do not count as behind, unlike the inclusive base
		// class.
		return interp1 < interp2;
	}
}

#pragma warning restore 168
