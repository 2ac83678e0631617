/*
 * Moves the rider around a circle on the XZ plane, with interp as arc length. Awake lays out stage
 * ranges, ties each stage event to its named stage and starts any modifier that already covers the
 * tracker. Think runs each fixed update. It activates and ends stages, fires and updates events as
 * the tracker's interp passes them, and swaps modifiers. It then stores the interp for the next
 * tick's crossing test. Positions add the active modifier's offset to the raw circle point.
 */
using UnityEngine;

using System;

using P31;

#pragma warning disable 219

/// <summary>
/// A class to handle moving around a circle on the XZ plane
/// </summary>
public class FallingGuide_Circle : FallingGuide {
	public double radius = 10000.0; //10km radius
	
	protected RailriderMovement _tracker;
	public RailriderMovement tracker { get {return _tracker;} }
	protected double _circumference = -1.0; //cached value of circumference
	public double circumference {
#region get
		get {
			if (_circumference < 0.0) {
				// Cached on first read, so later radius changes are ignored; the default radius
				// 10000 gives about 62831.85.
				_circumference = 2 * Math.PI * radius;
			}
			return _circumference;
		}
#endregion
	}
	
	public override void Awake () {
		
		base.Awake();
		Railrider rr = Railrider.Instance;
		if (!rr) {
			return;
		}
		if (null == _tracker && null != rr) {
			_tracker = rr.movComp;		
		}
		if (null != _tracker)
			_prevInterp = _tracker.interp;
		
		
		//Find the length of the spline
		_length = 0.0;
		bool autoStage = false;
		// With no stages assigned, every Stage in the scene is used with its serialized begin and
		// end kept, but names are blanked and the lookup emptied, so events cannot match them by
		// name.
		if (stages.Length < 1) {
			autoStage = true;
			stages = FindObjectsOfType(typeof(Stage)) as Stage[];
			for (int i = 0; i < stages.Length; i++) {
				stages[i].stageName = string.Empty;
			}
			stageNameIndices.Clear();
		}
		if (null != stages && stages.Length > 0) {
			foreach (Stage s in stages) {
				if (null == s) {
					continue;
				}
				if (!autoStage) { //don't calc beginning and end from serialized info
					// Stages are laid end to end: lengths 100 and 200 give ranges 0–100 and
					// 100–300, leaving _length at 300.
					s.interpBegin = _length;
					_length += s.length;
					s.interpEnd = _length;
				} else {
					// In auto mode _length grows to the largest end (or begin) seen, so it spans
					// the furthest stage.
					if (_length < s.interpEnd)
						_length = s.interpEnd;
					else if (_length < s.interpBegin)
						_length = s.interpBegin;
				}
				s.Initialize(this);
				s.ResetStage(0.0);
			}
		}
		// Events use _length for lap offsets and stages use it in updates, so it is never left at
		// zero or below.
		if (_length <= 0.0) {
			Debug.LogWarning(name + "::Awake] _length <= 0");
			_length = 3000.0;
		}
		
		_events = FindObjectsOfType(typeof(StageEvent)) as StageEvent[];
		foreach (StageEvent e in _events) {
			if (!string.IsNullOrEmpty(e.stageName)) {
				string key = e.stageName.ToLower();
				if (stageNameIndices.ContainsKey(key)) {
					Stage stage = stages[stageNameIndices[key]];
					if (null != stage) {
						switch (e.stageRelativity) {
							case StageRelativity.Beginning:
								e.interpBegin = stage.interpBegin;
								break;
							case StageRelativity.Middle:
								// A stage spanning 100–300 puts a Middle event's start at 200,
								// before relativeOffset is added.
								e.interpBegin = 0.5 * (stage.interpBegin + stage.interpEnd);
								break;
							case StageRelativity.End:
								e.interpBegin = stage.interpEnd;
								break;
							default:
								break;
						}
					}
					e.interpBegin += e.relativeOffset;
					e.interpEnd = e.interpBegin;
					// this only works for simple stages (i.e. just platforms and not modifiers),
					// because we're treating the length as stable and the end points of the stage being relative anyway 
					// for setting the event length
					if (e.length >= 0.0) {
						e.interpEnd += e.length;
					} else {
						// A negative length measures back from a stage edge: Beginning with stage
						// 100–300 and length -20 ends the event at 280.
						switch(e.stageRelativity) {
							case StageRelativity.Beginning:
								e.interpEnd = stage.interpEnd + e.length;
								break;
							case StageRelativity.Middle:
								if (e.relativeOffset >= 0.0) {
									e.interpEnd = stage.interpEnd + e.length;
								} else {
									e.interpBegin = stage.interpBegin - e.length;
								}
								break;
							case StageRelativity.End:
								e.interpBegin = stage.interpBegin - e.length;
								break;
							default:
								break;
						}
					}
				} else {
					Debug.LogWarning(name + "::Awake] index not found for stage name: " + e.stageName + "(in event: " + e.name + ")");
				}
			} else {
               Debug.LogWarning(name + "::Awake] no stage name in event: " + e.name);
			}
			// Pushes the event into a later lap: with _length 3000 and cyclesTillTrigger 3, both
			// ends move forward by 6000.
			if (e.cyclesTillTrigger > 1) {
				e.interpBegin += _length * (e.cyclesTillTrigger - 1);
				e.interpEnd += _length * (e.cyclesTillTrigger - 1);
			}
			e.Init(this);
		}
		
		_mods = FindObjectsOfType(typeof(Modifier)) as Modifier[];
		foreach (Modifier m in _mods) {
			m.fg = this;
			// Only the first modifier whose range covers the tracker starts here; Think picks one
			// later if none matches.
			if (InterpIsInRange(_tracker.interp, m.interpBegin, m.interpEnd)) {
				_activeMod = m;
				_activeMod.StartMod();
				break;
			}
		}
	}
	
	public override void Start() {
		base.Start();
		if (null != _tracker)
			_prevInterp = _tracker.interp;
	}
	
	public override bool Think() {
		if(!base.Think() || !_tracker) {
			return false;
		}
		
		foreach (Stage s in stages) {
			if (null == s) {
				continue;
			}
			// Infinite stages stay active anywhere; BeginStage runs only on the change from
			// inactive to active.
			if (s.infinite || InterpIsInRange(_tracker.interp, s.interpBegin, s.interpEnd)) {
				if (!s.isActive) {
					s.isActive = true;
					s.BeginStage();
					_activeStage = s;
				}
				s.UpdateStage(_tracker.interp, _length - s.length);
			} else if(s.isActive && s.ShouldReset(_tracker.interp)) {
				s.isActive = false;
				s.EndStage(_tracker.interp, _length - s.length, _length);
				if (_activeStage == s) {
					_activeStage = null;
				}
			}
		}
		
		StageEvent e;
		foreach (StageEvent ev in _events) {
			e = (StageEvent)ev;
			// Fires when the event start lies between the previous and current interp (inclusive),
			// so a start crossed within one tick still triggers.
			if (InterpIsBehind(_prevInterp, e.interpBegin) && InterpIsBehind(e.interpBegin, _tracker.interp) ) {
				if (!e.fireOnce || (e.fireCount < 1) ) {
					e.TriggerEvent();
					e.SetActive(true, 0.0f);
				}
			} else if (InterpIsInRange(_tracker.interp, e.interpBegin, e.interpEnd)) {
				if (e.isActive) {
					e.UpdateEvent(_tracker.interp);
				}
			} else if(e.isActive) {
				// Passes the lap length times the repeat count, at least one: _length 3000 with
				// cyclesTillRepeat 2 gives 6000.
				e.SetActive(false, _length * Mathf.Max(1, e.cyclesTillRepeat));
			}
		}
		
		if (null != _activeMod && !InterpIsInRange(_tracker.interp, _activeMod.interpBegin, _activeMod.interpEnd)) {
			_activeMod.EndMod(_length);
			_activeMod = null;
		}
		if (null == _activeMod && null != _mods) {
			foreach (Modifier mod in _mods) {
				if (InterpIsInRange(_tracker.interp, mod.interpBegin, mod.interpEnd)) {
					_activeMod = mod;
					_activeMod.StartMod();
					break;
				}
			}
		}
				
		_prevInterp = _tracker.interp;
		return true;
	}
	
	public override Vector3 GetRawSplinePosition(double t) {
		Vector3 retPos = Vector3.zero;
		
		// Arc length over radius gives radians: with radius 10000, t ≈ 15707.96 is a quarter turn
		// at about (0, 0, 10000).
		double angle = t / radius;
		retPos.x = (float)(radius * System.Math.Cos(angle));
		retPos.z = (float)(radius * System.Math.Sin(angle));
		return retPos;
	}
	
	public override Vector3 GetSplinePosition(double t) {
		Vector3 retPos = GetRawSplinePosition(t);
		if (null != _activeMod) {
			retPos += _activeMod.GetOffset(t);
		}
		return retPos;
	}
	
	public override Quaternion GetSplineOrientation(double t) {
		return Quaternion.LookRotation(GetSplineTangent(t));
	}
	
	public override Quaternion GetRawSplineOrientation(double t) {
		return GetSplineOrientation(t);
	}
	
	public override Vector3 GetSplineTangent(double t) {
		Vector3 pos = GetRawSplinePosition(t);
		// The tangent is the chord to the point one unit further along, not normalized; on a large
		// radius it is nearly unit length.
		Vector3 other = GetRawSplinePosition(IncrementInterp(t, 1.0)); 
	
		return other - pos;
	}
	
	public override void LoadTransform(double t, Transform trans) {
		trans.position = GetSplinePosition(t);
		trans.rotation = GetSplineOrientation(t);
	}
	
	protected override void DrawDebug() {
		
	}
	
	public RailriderMovement GetTracker() {return _tracker;}
}

#pragma warning restore 219
