using UnityEngine;

/// <summary>
/// A section of the guide's interp range. Subclasses override the lifecycle hooks.
/// </summary>
public class Stage : MonoBehaviour {
	
	public string				stageName;				//identifier for this stage
	public double				interpBegin;			//when this stage began in spline interp
	public double				interpEnd;				//when this stage ended in spline interp
	public double				length		= 1000.0;	//how long in meters this stage should last
	public bool					isActive;				//is this stage active?
	public bool					infinite;				//if true, ShouldReset will return false
	
	public ObjectManager		objectManager;			//extra object manager to use for a prefab type stage
	
	[HideInInspector]
	public FallingGuide			fg;
	
	/// <summary>
	/// When null is passed, it falls back to any FallingGuide in the scene, and returns false if
	/// there is none.
	/// </summary>
	public virtual bool Initialize( FallingGuide _fg ) {
		fg = _fg;
		if( null == fg ) {
			fg = FindObjectOfType(typeof(FallingGuide)) as FallingGuide;
			if( null == fg ) {
				Debug.Log( "Stage_Prefab: could not find FallingGuide_Spline" );
				return false;
			}
		}
		return true;
	}

	public virtual void ResetStage( double interpOffset ) { }
	public virtual void BeginStage() { }
	/// <summary>
	/// Moves the whole range forward by lengthToAdd, keeping its size. Zero or negative leaves it
	/// unchanged.
	/// </summary>
	public virtual void EndStage( double t, double interpOffset, double lengthToAdd ) {
		if( interpOffset > 0.0 ) {
			UpdateStage( t, interpOffset );
		}
		if( lengthToAdd > 0.0 ) {
			interpBegin += lengthToAdd;
			interpEnd += lengthToAdd;
		}
	}
	
	public virtual void UpdateStage( double t, double interpOffset ) { }
	
	public virtual bool IsPastEnd( double t ) {
		return false;
	}
	public virtual bool ShouldReset( double t ) {
		return (!infinite);
	}
		

}
