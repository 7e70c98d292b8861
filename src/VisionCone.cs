/*
 * Builds a flat disc mesh of 256 wedge segments in the object's local XY plane, keeps only the
 * segments inside a sweep of degrees, and gives every vertex one colour. Property setters only set
 * flags, which Update or UpdateVisionCone act on later. Either runs Init on its first call, and
 * while the renderer is visible UpdateVisionCone casts a ray along each swept edge so the rim
 * stops at obstacles on ShadowLayer. Init must run before any mesh is built, because it fills the
 * lookup table and the filter.
 */
using UnityEngine;

public class VisionCone : MonoBehaviour {
	[SerializeField]
	[HideInInspector]
	private float coneRadius = 25;
	[SerializeField]
	[HideInInspector]
	private float sweepStart = 0;
	[SerializeField]
	[HideInInspector]
	private int sweepSize = 360;
	[SerializeField, HideInInspector]
	private Color coneColor = Color.white;
	[SerializeField, HideInInspector]
	private Material coneMaterial;
	/// <summary>
	/// Only colliders on these layers pull the rim inward in UpdateMesh.
	/// </summary>
	[SerializeField, HideInInspector]
	public LayerMask ShadowLayer;

	/// <summary>
	/// Number of wedge segments in the full circle; each covers 360/256 = 1.40625 degrees.
	/// </summary>
	private const int circleResolution = 256;
	
	/// <summary>
	/// Rim points of radius 0.5: entry i lies at angle (i + 1) * 1.40625 degrees, and the last
	/// entry is angle 0, which starts segment 0.
	/// </summary>
	private Vector3[] circleLookUp = null;
	
	private Mesh _mesh;
	private MeshFilter _filter;
	private Color[] colors;
	private int[] tris;
	private int[] trisSweep;
	private Vector2[] uvs;
	private Vector3[] verts;
	
	private bool init = false;
	private bool rebuild = true;
	private bool updateColor = true;
	
	public float ConeRadius {
		get { return coneRadius; }
		set {
			// The rim is drawn at half this value, since the lookup points have radius 0.5.
			coneRadius = Mathf.Clamp(value, 0, 360);
			rebuild = true;
		}
	}
	
	public float SweepStart {
		get { return sweepStart; }
		set {
			sweepStart = Mathf.Clamp(value, 0, 360);
			rebuild = true;
		}
	}
	
	public int SweepSize {
		get { return sweepSize; }
		set {
			sweepSize = Mathf.Clamp(value, 0, 360);
			rebuild = true;
		}
	}
	
	public Color ConeColor {
		get { return coneColor; }
		set {
			coneColor = value;
			updateColor = true;
		}
	}
	
	public Material ConeMaterial {
		get { return coneMaterial; }
		set {
			coneMaterial = value;
			updateColor = true;
		}
	}
	
	void Init() {
		if (_mesh == null)
			_mesh = new Mesh();
		_mesh.name = "VisionCone_" + gameObject.GetInstanceID();
		_filter = gameObject.GetComponent(typeof (MeshFilter)) as MeshFilter;
		if (_filter == false) _filter = gameObject.AddComponent(typeof (MeshFilter)) as MeshFilter;
		_filter.hideFlags = HideFlags.HideInInspector;
		if (!gameObject.GetComponent(typeof (MeshRenderer))) {
			gameObject.AddComponent(typeof (MeshRenderer));
		}
		gameObject.GetComponent(typeof (Renderer)).hideFlags = HideFlags.HideInInspector;
		(gameObject.GetComponent(typeof (MeshRenderer)) as Renderer).shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		(gameObject.GetComponent(typeof (MeshRenderer)) as Renderer).receiveShadows = false;
		// Pulls the start back so start plus size never exceeds 360 degrees, which keeps every
		// segment index below 256; for example, start 300 with size 120 becomes start 240.
		if (SweepStart+SweepSize > 360) {
			SweepStart = 360- SweepSize;
		}
		UpdateCircleLookup();
		init = true;
	}
	
	void Update() {
		if (init == false) {
			Init();
		}
		if (rebuild) {
			CreateMesh();
			rebuild = false;
		}
		if (updateColor) {
			UpdateColor();
			updateColor = false;
		}
	}
	
	void UpdateCircleLookup() {
		float da = 360f / circleResolution;
		circleLookUp = new Vector3[circleResolution+2];
		for (int i=0; i<circleLookUp.Length; ++i) {
			circleLookUp[i] = new Vector3(Mathf.Cos(Mathf.Deg2Rad * (da * (i + 1))), Mathf.Sin(Mathf.Deg2Rad * (da * (i + 1))), 0) / 2;
		}
		circleLookUp[circleLookUp.Length-1] = new Vector3(Mathf.Cos(Mathf.Deg2Rad * 0), Mathf.Sin(Mathf.Deg2Rad * 0), 0) / 2;
	}
	
	void CreateMesh(float heightOffset = 0) {
		transform.position = new Vector3(transform.position.x, heightOffset, transform.position.z);
		Vector3 prev, newVertice = Vector3.zero;
		
		//cone
		if (tris == null || tris.Length != circleResolution) {
			tris = new int[circleResolution * 3];
			verts = new Vector3[circleResolution * 3];
			uvs = new Vector2[circleResolution * 3];
		}

		for (int i = 0; i < circleResolution; ++i) {
			verts[i*3] = Vector3.zero;
			uvs [i * 3] = new Vector2(0.5f, 0.5f);
			if (i == 0) {
				prev = circleLookUp[circleLookUp.Length - 1] * coneRadius;
				verts[i*3 + 1] = prev;
				// UVs map the rim of radius coneRadius/2 into 0..1 around the centre (0.5, 0.5);
				// the angle-0 point (r/2, 0) gets UV (1, 0.5).
				uvs[i*3 + 1] = new Vector2 (0.5f + prev.x/coneRadius, 0.5f +  prev.y/ coneRadius);
			} else {
				verts[i*3 + 1] = newVertice;
				uvs[i*3 + 1] = new Vector2 (0.5f +  newVertice.x/coneRadius, 0.5f +  newVertice.y/ coneRadius);
			}
			prev = newVertice = circleLookUp[i] * coneRadius;
			verts[i*3 + 2] = prev;
			uvs[i*3 + 2] = new Vector2 (0.5f +  prev.x/coneRadius, 0.5f +  prev.y/ coneRadius);
			// Construct triangle
			tris[i*3] = i*3+2;
			tris[i*3+1] = i*3+1;
			tris[i*3+2] = i*3;
		}
		
		// Degrees become segment counts by truncation, so start 90 and size 180 give segments 64
		// to 191; size is forced to at least one segment.
		var start = (int) (circleResolution * (Mathf.Min(SweepStart, 360 - SweepSize) / 360f));
		var size = (int) (circleResolution * (SweepSize / 360f));
		if (size < 1) size = 1;
		
		// Only the swept triangles are indexed, while all 768 vertices stay in the mesh so that
		// UpdateMesh can overwrite them in place.
		trisSweep = new int[size * 3];
		
		
		for (var i = 0; i < size; i++) {
			trisSweep[i*3] = tris[(start+i) * 3];
			trisSweep[i*3+1] = tris[(start+i)*3 + 1];
			trisSweep[i*3+2] = tris[(start+i)*3+2];
		}
		
		_mesh.Clear();
		
		// Apply verts, uvs, and tris to mesh
		_mesh.vertices = verts;
		_mesh.uv = uvs;
		_mesh.triangles = trisSweep;
		_mesh.RecalculateBounds();

		// apply mesh to filter
		_filter.mesh = _mesh;
		// Colours are applied again because Clear drops the old vertex colours.
		UpdateColor();
		updateColor = false;
		// The object is left at height 0.05, whatever heightOffset was.
		transform.position = new Vector3(transform.position.x, 0.05f, transform.position.z);
	}
	
	void UpdateMesh(float heightOffset) {
		transform.position = new Vector3(transform.position.x, heightOffset, transform.position.z);
		Vector3 prev, newVertice = Vector3.zero;
		Vector3 pos = transform.position;
		RaycastHit rayInfo;
		//cone
		var start = (int) (circleResolution * (Mathf.Min(SweepStart, 360 - SweepSize) / 360f));
		var size = (int) (circleResolution * (SweepSize / 360f));

		if (size < 1) size = 1;

		for (var i = start; i < start+size; ++i) {
			if (i == start) {
				prev = circleLookUp[i == 0 ? circleLookUp.Length - 1 : i - 1] * coneRadius;
				// Rays run along the rim direction in world space for coneRadius/2, the drawn
				// radius; a hit point is brought back into local space and replaces the rim point.
				if (Physics.Raycast(pos, transform.TransformDirection(prev), out rayInfo, coneRadius/2, ShadowLayer)) {
					prev = transform.InverseTransformPoint(rayInfo.point); 
				} 
				verts[i*3 + 1] = prev;
				uvs[i*3 + 1] = new Vector2 (0.5f + prev.x/coneRadius, 0.5f +  prev.y/ coneRadius);
			} else {
				// A segment starts where the previous one ended, so neighbouring wedges share
				// their clipped edge.
				verts[i*3 + 1] = newVertice;
				uvs[i*3 + 1] = new Vector2 (0.5f +  newVertice.x/coneRadius, 0.5f +  newVertice.y/ coneRadius);
			}
			prev = newVertice = circleLookUp[i] * coneRadius;
			if (Physics.Raycast(pos, transform.TransformDirection(prev), out rayInfo, coneRadius/2, ShadowLayer)) {
				prev = newVertice = transform.InverseTransformPoint(rayInfo.point); 
			} 
			verts[i*3 + 2] = prev;
			uvs[i*3 + 2] = new Vector2 (0.5f +  prev.x/coneRadius, 0.5f +  prev.y/ coneRadius);
		}
		
		// Apply verts, uvs, and tris to mesh
		_mesh.vertices = verts;
		_mesh.uv = uvs;
		_mesh.RecalculateBounds();
		
		transform.position = new Vector3(transform.position.x, 0.05f, transform.position.z);
	}

	public void UpdateVisionCone(float heightOffset) {
		
		if (init == false) {
			Init();
		}
		if (rebuild) {
			CreateMesh();
			rebuild = false;
		}

		// Raycasting is skipped while no camera sees the renderer.
		if (GetComponent<Renderer>().isVisible) {
			UpdateMesh(heightOffset);
		}
	}
	
	void UpdateColor () {
		if (coneMaterial != null) {
			GetComponent<MeshRenderer>().sharedMaterial = coneMaterial;
		}
		// The colour array is resized when the mesh's vertex count changes, and then every vertex
		// gets coneColor.
		if (colors == null || _filter.sharedMesh.vertices.Length != colors.Length) {
			colors = new Color[_filter.sharedMesh.vertexCount];
		}
		for (int i=0; i < colors.Length; ++i) {
			colors[i] = coneColor;
		}
		_filter.sharedMesh.colors = colors;
	}
 
}
