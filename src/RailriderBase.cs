using UnityEngine;

public class RailriderBase : MonoBehaviour
{
    protected bool _isLoading;
    public virtual bool isLoading
    {
        get
        {
            return _isLoading;
        }
        set
        {
            _isLoading = value;
        }
    }

    /// <summary>
    /// An Alignment is a transform used in addition to the RailriderRoad's transform to set the origin of
    /// the interp of this railrider object. If you use an alignment, this Railrider is responsible for
    /// creating the alignment object.
    /// </summary>    
    private Transform _alignment;
    public Transform alignment
    {
        get
        {
            return _alignment;
        }
        set
        {
            _alignment = value;
        }
    }

    /// <summary>
    /// This is the interp of this object, it's position on its parent RailriderRoad.
    /// Railriders use doubles for interp to enable looping over long distances without floating point impacting the position.
    /// </summary>    
    private double _interp = 0;
    public virtual double interp
    {
        get
        {
            return _interp;
        }
        set
        {
            _interp = value;
        }
    }

    /// <summary>
    /// The splineOffset is a Vector3 that represents an offset from the road.	
    /// </summary>	
    private Vector3 _splineOffset = Vector3.zero;
    public virtual Vector3 splineOffset
    {
        get
        {
            return _splineOffset;
        }
        set
        {
            _splineOffset = value;
            // Z is always cleared, so the offset stays across the road while position along it is
            // carried by interp.
            _splineOffset.z = 0;
        }
    }

    public RailriderBase animRefBase;
    public float animRefFactor;

    
    public virtual void Awake()
    {

    }

	public virtual void Start()
	{
		
	}
	
	public virtual void CreateAlignment(string alignmentName)
	{
		GameObject alignmentGO = new GameObject(alignmentName);
		if(!alignmentGO)
			return;
		alignment = alignmentGO.transform;		
	}
	
	public virtual void InitInterp(double initialInterp, Vector3 initialPos, Quaternion initialRot)
	{
		interp = initialInterp;
		transform.position = initialPos;
		transform.rotation = initialRot;
		// The alignment gets the same pose so both measuring frames agree.
		if(alignment)
		{
			alignment.position = initialPos;
			alignment.rotation = initialRot;
		}
	}
	
	
	public virtual double GetInterpForWorldPos(Vector3 worldPos)
	{
		Vector3 offset;
		if(null != alignment)
			offset = alignment.InverseTransformPoint(worldPos);
		else
			offset = transform.InverseTransformPoint(worldPos);
		// Local z is added to this rider's interp; e.g. interp 100 with the point 2.5 units ahead
		// gives 102.5.
		return interp + offset.z;
	}
	
	public virtual Vector3 GetSplineOffsetForWorldPos(Vector3 worldPos)
	{
		Vector3 offset;
		if(null != alignment)
			offset = alignment.InverseTransformPoint(worldPos);
		else
			offset = transform.InverseTransformPoint(worldPos);
		// Z is dropped because GetInterpForWorldPos already accounts for it.
		offset.z = 0;	
		// With an alignment the local point is returned as is; without one, this rider's own
		// splineOffset is taken off the result.
		if(null != alignment)
			return offset;
		return offset - (splineOffset);
	}

	public virtual void UpdateObjectInterpAndSplineOffset(RailriderObject ro)
	{
		// A null object is left alone.
		if(null == ro)
			return;
		ro.interp = GetInterpForWorldPos(ro.transform.position);
		ro.splineOffset = GetSplineOffsetForWorldPos(ro.transform.position);		
	}	
}
