/*
 * Builds a deformed cave tube from a ring of numberOfSlices meshes. As the rider's interp drops
 * below the top slice, that slice is rebuilt as the new bottom one, and cloud objects are recycled
 * the same way. InitStreamer must run before FixedUpdate: it gets the cave guide, creates the
 * slice meshes and clouds, sets the slice length and starting heights, and lets InitializeCave
 * fill every slice. Each slice is an upper and a lower ring of vertices, and _bottomVerts carries
 * the lowest ring so the next slice joins it. Interp is compared directly with world y.
 */
using UnityEngine;

public class Streamer_Cave : Streamer {
	public GameObject 		slicePrefab;
	public GameObject		cloudPrefab;
	public int				numberOfSlices	= 15;
	public int				radialTessellation	= 15;
	public float 			deformOffset	= 3f;
	public float			minimumRadius	= 2f;
	public float			maximumRadius	= 4f;
	public float			maxRadialOffset	= 2f;		//maximum amount that any 2d circle can shift off axis
	public float			minRadialOffset;			//minimum amount that any 2d circle can shift off axis
	public float			despawnLead		= 15f;
	public int				numClouds		= 15;
	public float			cloudSpace		= 1.2f;
	float					_sliceLength;
	int						_topSliceIndex;
	float					_topSliceHeight;
	Vector3					_center			= new Vector3(0f,0f,0f);
	
	Mesh[]					_caveSlices;
	Vector3[]				_bottomVerts;
	Vector3[]				_normals;
	[HideInInspector]
	FallingGuide_Cave		fg;
	GameObject[]			_clouds;
	int						_cloudIndex;
	
	
	public Streamer_Cave() : base() 
	{
		
	}
	
	public override void InitStreamer() 
	{
		Railrider r = Railrider.Instance;
		fg = r.fallingGuide as FallingGuide_Cave;
		
		_caveSlices = new Mesh[numberOfSlices];
		for( int i=0; i < numberOfSlices; i++ ) 
		{
			GameObject g = Instantiate(slicePrefab) as GameObject;
			MeshFilter filter = g.GetComponent<MeshFilter>();
			if( null == filter ) {
				Debug.LogError( "No mesh filter on slice prefab" );
			}
			
			filter.mesh = _caveSlices[i] = new Mesh();
		}
		
		_clouds = new GameObject[numClouds];
		Vector3 cloudPos = new Vector3( 0f, (float)fg.initialInterp, 0f );
		for( int i=0; i < numClouds; i++ ) 
		{
			_clouds[i] = Instantiate(cloudPrefab) as GameObject;
			_clouds[i].transform.position = cloudPos;
			cloudPos.y -= cloudSpace;
			_clouds[i].transform.rotation *= Quaternion.AngleAxis( (float)Random.Range(0,360), Vector3.forward );
		}
		
		
		// Two rings of radialTessellation+1 vertices each; the extra vertex repeats the first so
		// the u coordinate can run from 0 to radialTessellation around the ring.
		_bottomVerts = new Vector3[(radialTessellation+1)*2];
		_normals = new Vector3[(radialTessellation+1)*2];
		
		// Twice the spacing between ring vertices at maximumRadius: radius 4 with 15 segments
		// gives about 3.35.
		_sliceLength = 2f * maximumRadius * Mathf.PI / radialTessellation * 2f;
		_topSliceIndex = 0;
		_topSliceHeight = r.modComp.transform.position.y - _sliceLength - fg.cloudLength - fg.cityLength;
		_center.x = _center.z = 0f;
		_center.y = r.modComp.transform.position.y - fg.cloudLength - fg.cityLength;
		
		InitializeCave();
	}
	
	
	private void InitializeCave()
	{
		int numTris = radialTessellation*2;
		int triIndices = numTris * 3;
		int vertsPerLoop = radialTessellation+1;
		
		int[] triangles = new int[triIndices];
		Vector2[] uv = new Vector2[vertsPerLoop*2];
		Vector3[] vertices = new Vector3[vertsPerLoop*2];
		
		int upperLoopOffset = 0;
		int lowerLoopOffset = vertsPerLoop;
		for( int i=0; i < radialTessellation; i++ ) 
		{
			// Two triangles per segment join the upper ring, starting at 0, to the lower ring,
			// starting at vertsPerLoop: 15 segments give 30 triangles and 90 indices.
			int triStart = i*6;
			triangles[ (triStart) + 0 ] = upperLoopOffset + i;
			triangles[ (triStart) + 1 ] = lowerLoopOffset + i + 1;
			triangles[ (triStart) + 2 ] = upperLoopOffset + i + 1;
			
			triangles[ (triStart) + 3 ] = upperLoopOffset + i;
			triangles[ (triStart) + 4 ] = lowerLoopOffset + i;
			triangles[ (triStart) + 5 ] = lowerLoopOffset + i + 1;
		}
		
		int uvUpperOffset = 0;
		int uvLowerOffset = vertsPerLoop;
		for( int i=0; i < vertsPerLoop; i++ ) 
		{
			uv[uvUpperOffset+i] = new Vector2( (float)i, 0f );
			uv[uvLowerOffset+i] = new Vector2( (float)i, 1f );
		}
		
		float oneOverRadTess = 1f/((float)radialTessellation);
		float rad;
		Vector3 normal = new Vector3(0f,0f,0f);
		for( int i=0; i < vertsPerLoop; i++ ) 
		{
			// Normals point inward, and vertices are placed outward along the negated normal at
			// maximumRadius plus up to deformOffset.
			rad = (i) * oneOverRadTess * 2f * Mathf.PI;
			normal.x = -Mathf.Cos(rad);
			normal.z = -Mathf.Sin(rad);
			
			_normals[vertsPerLoop+i] = _normals[i] = normal;
		}
		
		for( int i=0; i < radialTessellation; i++ ) 
		{
			vertices[vertsPerLoop+i] = _center + -_normals[i] * (maximumRadius + Random.Range(0f,deformOffset));			
		}
		vertices[vertsPerLoop*2-1] = vertices[vertsPerLoop];
		
		for( int i=0; i < numberOfSlices; i++ )
		{
			// Each slice moves down one _sliceLength, takes the previous lower ring as its upper
			// ring, and builds a new lower ring, copying vertex 0 onto the closing vertex.
			_center.y -= _sliceLength;
			for( int j =0; j < vertsPerLoop; j++ )
			{
				vertices[j] = vertices[vertsPerLoop+j];
				vertices[vertsPerLoop+j] = _center + -_normals[j] * (maximumRadius + Random.Range(0f,deformOffset));			
			}
			vertices[vertsPerLoop*2-1] = vertices[vertsPerLoop];
			
			// Unity copies these arrays on assignment, so the same buffers can serve every slice;
			// triangles are set after vertices so their indices are valid.
			_caveSlices[i].vertices = vertices;
			_caveSlices[i].uv = uv;
			_caveSlices[i].normals = _normals;
			_caveSlices[i].triangles = triangles;
		}
		
		for( int i=0; i< vertsPerLoop; i++ ) {
			_bottomVerts[i] = vertices[vertsPerLoop+i];
		}
	} //end InitializeCave()
	
	
	
	void FixedUpdate() 
	{
		Railrider r = Railrider.Instance;
		if( !(bool)r )
			return;
			
		if( r.movComp.interp > fg.initialInterp - fg.cloudLength + 250.0 ) {
			// While the rider is still within the cloud layer, a cloud it has dropped 10 units
			// below moves cloudSpace under the previous cloud in the ring, which is the lowest
			// one.
			if( r.movComp.interp < _clouds[_cloudIndex].transform.position.y - 10f ) 
			{
				int nc = (_cloudIndex+1)%numClouds;
				int pc = _cloudIndex-1; if( pc < 0 ) pc = numClouds-1;
			
				Vector3 nextCloudPos = _clouds[_cloudIndex].transform.position;
				nextCloudPos.y = _clouds[pc].transform.position.y - cloudSpace;
				_clouds[_cloudIndex].transform.position = nextCloudPos;
			
				_cloudIndex = nc;
			}
		}
		
		// The top slice is reused: the centre comes from the guide one slice lower, a new lower
		// ring is written, bounds are recalculated for culling, and that ring becomes the upper
		// ring for the next recycle.
		if( r.movComp.interp < _topSliceHeight - despawnLead )
		{
			int offset = radialTessellation+1;
			_center.y -= _sliceLength;
			_topSliceHeight -= _sliceLength;
			
			_center = r.fallingGuide.GetSplinePosition(_center.y);
			for( int i=0; i < radialTessellation; i++ ) {
				_bottomVerts[offset+i] = _center + -_normals[i] * (maximumRadius + Random.Range(0f,deformOffset));			
			}
			_bottomVerts[offset*2-1] = _bottomVerts[offset];
			
			_caveSlices[_topSliceIndex].vertices = _bottomVerts;
			_caveSlices[_topSliceIndex].RecalculateBounds();
			
			for( int i=0; i < offset; i++ ) {
				_bottomVerts[i] = _bottomVerts[offset+i];
			}
			
			_topSliceIndex = (_topSliceIndex+1) % numberOfSlices;
		} else {
			Vector3[] verts = _caveSlices[0].vertices;
			_caveSlices[0].vertices = verts;
			_caveSlices[0].RecalculateBounds();
		}
	} //end FixedUpdate()
	
	
	
	
}
