using UnityEngine;

using System;

using System.Collections.Generic;

using P31;

#pragma warning disable 219

/// <summary>
/// Base guide that maps an interp value to positions and orientations. The routines here return
/// zero or identity, and subclasses supply the actual geometry.
/// </summary>
public class FallingGuide : RailriderBase {
	public bool isCredits = false;
	//dynamically allocated to collect the stages
	public Stage[] stages;
	[HideInInspector]
	protected Stage _activeStage = null;
	public Stage activeStage {
		get { return _activeStage; } 
	}
	protected Dictionary<string,int> _stageNameIndices = null; //used by the modifiers for mods that need to look up a stage offset
	public Dictionary<string,int> stageNameIndices {
#region get
		get {
			// Built on first access and cached. Later edits to stages are not picked up while the
			// dictionary stays non-null.
			if (null == _stageNameIndices) {
				_stageNameIndices = new Dictionary<string,int>();
				int len = stages.Length;
				for (int i = 0; i < len; i++) {
					if (null != stages[i] && !string.IsNullOrEmpty(stages[i].stageName)) {	
						// Keys are lowercased, so lookups ignore case. The first index wins for a
						// duplicate name, and later ones only log a warning.
						string key = stages[i].stageName.ToLower();
						if (!_stageNameIndices.ContainsKey(key)) {
							_stageNameIndices[key] = i;
						} else {
							Debug.LogWarning(name + "::stageNameIndices] duplicate stage name: " + stages[i].stageName);
						}
					}
				}
			}
			return _stageNameIndices;
		} 
#endregion
	}

	//A summation of the total length of the spline
	protected double _length;
	public double length {
		get { return _length; }
	}
#region Spline Events
	//holds events that occur at a particular point in the spline
	protected StageEvent[] _events;
	protected double _prevInterp;
#endregion

#region Variation
	protected Modifier[] _mods;
	
	protected Modifier _activeMod;
	protected Modifier activeMod {
		get { return _activeMod; }
		set {
			_activeMod = value;
			Debug.Log("[FallingGuide::activeMod] " + (null != _activeMod ? _activeMod.name : "null"));
		}
	}
#endregion

#region Debug
	public double initialInterp;
	public bool debugLines;
	public double trailDistance = 10.0;
#endregion

#region Routines
	public virtual Vector3 GetRawSplinePosition(double t) {
		return Vector3.zero;
	}
	
	public virtual Vector3 GetSplinePosition(double t) {
		return Vector3.zero;
	}
	
	public virtual Quaternion GetSplineOrientation(double t) {
		return Quaternion.identity;
	}
	
	public virtual Quaternion GetRawSplineOrientation(double t) {
		return Quaternion.identity;
	}
	
	//Loads the transform with the position and rotation that the spline says
	public virtual void LoadTransform(double t, Transform trans) {
		
	}

	//checks the alignment's alignment to see if it should automatically load the transform from the spline
	public virtual void LoadBaseAlignment(double t, RailriderBase rb) {		
		if(null != rb) {
			LoadTransform(t, rb.alignment);
		}
	}
	
	//increment the value of interp 
	public virtual void IncrementInterp(ref double interp, double amount) {
		// Routes through the value overload, so a subclass only has to override that one.
		interp = IncrementInterp(interp, amount);
	}
	
	//get the incremented value of the interp
	public virtual double IncrementInterp(double interp, double amount) {
		return interp + amount;
	}
	
	public virtual bool InterpIsBehind(double interp1, double interp2) {
		// Inclusive: equal interps count as behind. The Cave and City guides override this with a
		// strict comparison.
		return interp1 <= interp2;
	}
	
	public virtual bool InterpIsInRange(double t, double interp1, double interp2) {
		// Both ends are inclusive, so a t on a shared boundary matches both neighbouring ranges.
		return t >= interp1 && t <= interp2;
	}
	
	public virtual Vector3 GetSplineTangent(double t) {
		return Vector3.zero;
	}
	
	protected virtual void DrawDebug() {
		
	}
#endregion
	
#region Unity
	public override void Awake() {
		//assign to the railrider the spline guide
		base.Awake();
		// Registers with the singleton. OnEnable, OnDisable and OnDestroy keep that registration
		// in step with this guide's lifetime.
		Railrider rr = Railrider.Instance;
		if (null != rr) {
			rr.fallingGuide = this;
		}
		_activeStage = null;
	}
	
    void OnDestroy() {
		Railrider rr = Railrider.Instance;
		// Clears only if this guide is still the registered one, so a guide that has since taken
		// over is left in place.
		if (rr && this == rr.fallingGuide) {
			rr.fallingGuide = null;
		}
	}
	
	void OnEnable() {
		Railrider rr = Railrider.Instance;
		if (rr && this != rr.fallingGuide) {
			rr.fallingGuide = this;
		}
	}
	
	void OnDisable() {
		Railrider rr = Railrider.Instance;
		if (rr && this == rr.fallingGuide) {
			rr.fallingGuide = null;
		}
	}
	
	/// <summary>
	/// Start is called after both Awake or OnEnable
	/// </summary>
	public override void Start() {
		base.Start();
		Railrider rr = Railrider.Instance;
		if (rr) {
			// Registers again unconditionally, so the last guide to start is the one the rider
			// uses.
			rr.fallingGuide = this;
			rr.StartLevel(); //only used to set the FX's Active since the game really starts in the MenuSceneComponent
		} else {
			Debug.LogWarning("null _rr!");
		}
		_activeStage = null;
	}
	
	public virtual bool Think() {
		Railrider rr = Railrider.Instance;
		if (!rr) {
			return false;
		}
		
		
		return true;
	}
	
	/// <summary>
	/// update function that is called at the fixed rate
	/// </summary>
	void FixedUpdate() {
		// Stage logic runs at the fixed rate, while debug drawing follows the render frame.
		Think();
	}
	
	/// <summary>
	/// update that is synced to the rendering frame rate.  
	/// </summary>
	void Update() {
		if (debugLines) {
			DrawDebug();
		}
	}
#endregion

#region Stages Management
	/// <summary>
	/// The name match ignores case, and only the first stage with that name is tested. Returns
	/// false for an empty name or no match.
	/// </summary>
	public virtual bool IsStage(string name, double interp) {
		int len = stages.Length;
		for (int i = 0; i < len; i++) {
			if (null != stages[i] 
				&& !string.IsNullOrEmpty(name) 
				&& !string.IsNullOrEmpty(stages[i].stageName)
				&& name.ToLower() == stages[i].stageName.ToLower()) {
				return InterpIsInRange(interp, stages[i].interpBegin, stages[i].interpEnd);
			}
		}
		return false;		
	}
	
	/// <summary>
	/// Returns the first stage, in array order, whose range contains interp. Returns string.Empty
	/// when none does.
	/// </summary>
	public virtual string GetStage(double interp) {
		int len = stages.Length;
		for (int i = 0; i < len; i++) {
			if (null != stages[i]
				&& InterpIsInRange(interp, stages[i].interpBegin, stages[i].interpEnd)) {
				return stages[i].stageName;
			}	
		}
		return string.Empty;
	}
#endregion

}

#pragma warning restore 219
