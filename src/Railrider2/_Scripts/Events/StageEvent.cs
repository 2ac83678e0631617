using UnityEngine;

/// <summary>
/// Base for timed stage events; overrides call the base TriggerEvent to keep fireCount counting.
/// </summary>
public class StageEvent : MonoBehaviour
{
	[HideInInspector]
    public FallingGuide fg;
	public string stageName = string.Empty;
	public StageRelativity stageRelativity;
	public double relativeOffset;
	public double length;
	public int cyclesTillTrigger = 1;
	public int cyclesTillRepeat = 1;
	public double interpBegin;
	public double interpEnd;
	
	public bool fireOnce;
	
	protected int _fireCount;
	public int fireCount { get { return _fireCount; } }
	
	protected bool _isActive;
	public bool isActive { get { return _isActive; } }
	
	public virtual void Init( FallingGuide _fg)
	{
        fg = _fg;
	}
	
	public virtual void UpdateEvent( double t )
	{
	}

    public virtual void TriggerEvent()
    {
        TriggerEvent( 0 );
    }

	/// <summary>
	/// Counts every firing, whatever alt is.
	/// </summary>
	public virtual void TriggerEvent( int alt )
	{
		_fireCount++;
	}
	
	/// <summary>
	/// Repeatable events push their window forward by lengthToAdd, e.g. 30..35 with 100 becomes
	/// 130..135; fireOnce events, a non-positive length or no guide leave it as is.
	/// </summary>
	public virtual void EndEvent( double lengthToAdd )
	{
        // if not trigger only once and length to add greater than zero and we have a fall guide
        if (!fireOnce && lengthToAdd > 0d && null != fg)
        {
			// move the ending point of our interp by the total length of our current falling guide segment
			// so if we detect more than one element of this being interpolated, we don't have to wait to get to the second+ time
			
			interpBegin += lengthToAdd;
			interpEnd += lengthToAdd;
		}
	}
	
	/// <summary>
	/// EndEvent runs only on a true-to-false change, so deactivating twice does not shift the
	/// window twice.
	/// </summary>
	public virtual void SetActive( bool value, double lengthToAdd )
	{
		// if we just became deactivated (e.g. turned from true to false), then see if someone wanted to call an function upon ending this stage event
		if( !value && _isActive )
		{
			EndEvent( lengthToAdd );
		}
		
		_isActive = value;
	}
}
