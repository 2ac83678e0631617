/*
 * Builds a tube of mesh slices below the rider and recycles them as it falls. InitStreamer makes
 * one mesh per slice, sets the slice length and starts at the modifier component's height.
 * InitializeCave then stacks the slices downward, each sharing its top ring with the previous
 * slice's bottom ring. FixedUpdate moves the oldest slice to the bottom once the rider is far
 * enough below it. _bottomVerts carries the shared ring between steps.
 */
using UnityEngine;

public class CaveStreamer : Streamer {
	public int numberOfSlices = 15;
	public int radialTessellation = 15;
	public float deformOffset = 3.0f;
	public float minimumRadius = 2.0f;
	public float maximumRadius = 4.0f;
	public GameObject slicePrefab;
	public float maxRadialOffset = 2.0f;
	public float minRadialOffset;
	public float despawnLead = 15.0f;
	
	private Vector3 _center = new Vector3(0.0f, 0.0f, 0.0f);
	
	private float _sliceLength;
	private int _topSliceIndex;
	private float _topSliceHeight;
	
	private Mesh[] _caveSlices;
	private Vector3[] _bottomVerts;
	private Vector3[] _normals;
	
	
	public override void InitStreamer() {
		Railrider rr = Railrider.Instance;
		
		_caveSlices = new Mesh[numberOfSlices];
		for (int i = 0; i < numberOfSlices; i++) {
			GameObject go = Object.Instantiate(slicePrefab) as GameObject;
			MeshFilter mf = go.GetComponent<MeshFilter>();
			if (null == mf) {
				Debug.LogError("No mesh filter on slice prefab");
			}
			_caveSlices[i] = mf.mesh = new Mesh();
		}
		
		// Two rings of radialTessellation + 1 vertices; the extra vertex repeats the first to
		// close the seam.
		_bottomVerts = new Vector3[(radialTessellation + 1) * 2];
		_normals = new Vector3[(radialTessellation + 1) * 2];
		
		
		// Defaults maximumRadius 4 and tessellation 15 give 2·4·π/15·2 ≈ 3.35 units per slice.
		_sliceLength = 2.0f * maximumRadius * Mathf.PI / (float)radialTessellation * 2.0f;
		_topSliceIndex = 0;
		_topSliceHeight = rr.modComp.transform.position.y - _sliceLength;
		
		_center.x = _center.z = 0.0f;
		_center.y = rr.modComp.transform.position.y;
		
		InitializeCave();
	}
	
	void InitializeCave() {
		// iCount is the triangle count, two per quad, so triCount is six indices per quad.
		int iCount = radialTessellation * 2;
		int triCount = iCount * 3;
		int vertCount = radialTessellation + 1;
		
		
		int[] indices = new int[triCount];
		Vector2[] uv = new Vector2[vertCount * 2];
		Vector3[] verts = new Vector3[vertCount * 2];
			
		int detailRow = 0;
		int baseRow = vertCount;
		
		// Construct the indices
		for (int i = 0; i < radialTessellation; i++) {
			int idxStart = i * 6;
			// Top-ring vertices i and i+1 pair with bottom-ring vertices i and i+1 to form one
			// quad of two triangles.
			indices[idxStart] = detailRow + i;
			indices[idxStart+1] = baseRow + i+1;
			indices[idxStart+2] = detailRow + i+1;
			indices[idxStart+3] = detailRow + i;
			indices[idxStart+4] = baseRow + i;
			indices[idxStart+5] = baseRow + i+1;
		}
		
		// Construct the UV's
		int detailUVRow = 0;
		int baseUVRow = vertCount;
		for (int i = 0; i < vertCount; i++) {
			uv[detailUVRow + i] = new Vector2(i, 0);
			uv[baseUVRow + i] = new Vector2(i, 1);
		}
		
		// Construct the normals
		float stepSize = 1.0f / radialTessellation;
		float angle;
		Vector3 dir = new Vector3(0.0f, 0.0f, 0.0f);
		for (int i = 0; i < vertCount; i++) {
			angle = i * stepSize * 2.0f * Mathf.PI;
			dir.x = -Mathf.Cos(angle);
			dir.z = -Mathf.Sin(angle);
			// Normals point inward toward the axis, and both rings share the same values.
			_normals[baseRow + i] = _normals[i] = dir;
		}
		
		for (int i = 0; i < radialTessellation; i++) {
			// Wall vertices sit at a random distance between maximumRadius and maximumRadius +
			// deformOffset from the centre.
			verts[vertCount + i] = _center + (-_normals[i] * (maximumRadius + Random.Range(0.0f, deformOffset)));
		}
		// The seam vertex copies the first so the ring closes without a gap.
		verts[(vertCount * 2) - 1] = verts[vertCount];
		
		// Create the cave slices
		for (int slice = 0; slice < numberOfSlices; slice++) {
			_center.y -= _sliceLength;
			
			for (int i = 0; i < vertCount; i++) {
				// The previous bottom ring becomes this slice's top ring, so neighbouring slices
				// meet exactly.
				verts[i] = verts[vertCount + i];
				verts[vertCount + i] =  _center + (-_normals[i] * (maximumRadius + Random.Range(0.0f, deformOffset)));
			}
			verts[(vertCount * 2) - 1] = verts[vertCount];
			
			_caveSlices[slice].vertices = verts;
			_caveSlices[slice].uv = uv;
			_caveSlices[slice].normals = _normals;
			_caveSlices[slice].triangles = indices;
		}
		
		// Prepare the bottom slice
		for (int i = 0; i < vertCount; i++) {
			_bottomVerts[i] = verts[vertCount + i];
		}
	}
	
	void FixedUpdate() {
		Railrider rr = Railrider.Instance;
		if (!rr)
			return;
		
		// Interp falls as the rider drops, so recycling starts once it is despawnLead below the
		// top slice's height.
		if (rr.movComp.interp < _topSliceHeight - despawnLead) {
			int baseLength = radialTessellation + 1;
			
			_center.y -= _sliceLength;
			_topSliceHeight -= _sliceLength;
			
			
			// The new ring centre comes from the falling guide's spline position at the new depth.
			_center = rr.fallingGuide.GetSplinePosition(_center.y);
			
			for (int i = 0; i < radialTessellation; i++) {
	            _bottomVerts[baseLength + i] = _center + (-_normals[i] * (maximumRadius + Random.Range(0.0f, deformOffset)));
			}
			_bottomVerts[(baseLength * 2) - 1] = _bottomVerts[baseLength];
			
			_caveSlices[_topSliceIndex].vertices = _bottomVerts;
			_caveSlices[_topSliceIndex].RecalculateBounds();
			
			for (int i = 0; i < baseLength; i++) {
				_bottomVerts[i] = _bottomVerts[baseLength + i];
			}
			
			
			
			// Wraps the index so slices are reused as a ring buffer.
			_topSliceIndex = (_topSliceIndex + 1) % numberOfSlices;
		}
		else {
			// Method for GC optimization...
			Vector3[] temp = _caveSlices[0].vertices;
			_caveSlices[0].vertices = temp;
			_caveSlices[0].RecalculateBounds();
		}
	}
}
