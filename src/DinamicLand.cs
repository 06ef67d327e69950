/*
 * Builds a strip mesh of 999 vertices: even indices form a top edge that follows a sine wave, odd
 * indices sit at y = -2. The wave's phase is the static previousStepValue, and every vertex built
 * advances it. Each rebuild, on any instance, therefore continues the curve where the last one
 * stopped. switchFunctor picks the per-vertex step from a table that Awake fills, so Awake must
 * run before it is called.
 */
using UnityEngine;

public class DinamicLand : Pausable {
   	public float yOffset = 0.0f;
	private static Functor[] _functors;
	private static Functor _functor;
	
	private static float _lastY;
	
	private int _vertexCount = 999;
	
	private Mesh _currentMesh;
	
	public static float previousStepValue = 500.0f;		
	public static float scaleValue = 100.0f;

	private CustomPhysX _customPhysX;	

	private delegate float Functor(float phase);
	private float _uvStep;
	
	private float _currentYOffset = 0.0f;
	
	private MeshFilter _meshFilter;
	
	public void recalculate() {
		initLand();
	}
	
	/// <summary>
	/// Keys at or beyond the table length are ignored. The choice is static, so it applies to all
	/// instances.
	/// </summary>
	public static void switchFunctor(int key) {
		if (_functors.Length>key) {
			_functor = _functors[key];
		}
	}

	private void Awake() {
		// Every instance's Awake rebuilds the shared table and resets the choice to functor1,
		// undoing any earlier switchFunctor.
		_functors = new Functor[4];
		_functors[0] = new Functor(functor1);
		_functors[1] = new Functor(functor1_2);
		_functors[2] = new Functor(functor1_3);
		_functors[3] = new Functor(functorNull);
		
		_functor = new Functor(functor1);
	
		_meshFilter  = GetComponent<MeshFilter>();
		_customPhysX = GetComponent<CustomPhysX>();
		
		_uvStep = 1.0f/_vertexCount;
	}
	
	private float functor1(float phase) {
		return 1.0f;
	}
	
	private float functor1_2(float phase) {
		return 0.5f;
	}
	
	private float functor1_3(float phase) {
		return 0.3f;
	}
	
	private float functorNull(float phase) {
		return 0.0f;
	}
	
	private float functorMP(float phase) {
		return phase + 1.0f;
	}



	private void initLand() {
		// The mesh is fetched and cleared only once. Later rebuilds overwrite its arrays in place
		// with the same vertex count.
		if (_currentMesh==null) {
			_currentMesh = _meshFilter.mesh;
		
			_currentMesh.Clear();
		}
		Vector3[] vertices  = new Vector3[_vertexCount];
		Vector3[] normals   = new Vector3[_vertexCount];
		Vector2[] uvs       = new Vector2[_vertexCount];
		int[] tris   = new int[((_vertexCount-2))*3];
		Color[] color = new Color[_vertexCount];
		
		for(int i = 0; i < _vertexCount; i ++)
		{
			if (i%2 == 0) {
				_lastY = Mathf.Sin(previousStepValue/scaleValue) + yOffset + _currentYOffset;
				vertices[i] = new Vector3(-i, _lastY , transform.position.z/scaleValue);	
				uvs[i]   = new Vector2(i*_uvStep, vertices[i].y*_uvStep);
			} else {
				vertices[i] = new Vector3(-i, -2 , transform.position.z/scaleValue);	
				uvs[i]   = new Vector2(i*_uvStep, -2*_uvStep);
			}
			
			normals[i] = new Vector3(0, 0, 1);
			
			// Each vertex advances the phase by 1 plus the functor's value. With functor1 that is
			// 2, so the sine argument grows 0.02 per vertex and 0.04 between neighbouring top
			// vertices; functorNull halves it.
			previousStepValue += functorMP(_functor(previousStepValue));
		}
		
		//FILL TRIANGLES
		int j = 0;
		// Triangle winding alternates with parity so all faces point the same way. There are
		// _vertexCount-2 triangles for _vertexCount vertices.
		for (int i=0; i<(_vertexCount - 2); i++) {
			if (i%2==1) {
				tris[i*3] = i;
				tris[i*3+1] = i+1;
				tris[i*3+2] = i+2;
				
				color[j] = Game.tintColorBegin();
			} else {
				tris[i*3+2] = i;
				tris[i*3+1] = i+1;
				tris[i*3] = i+2;
				
				color[j] = Game.tintColor();
			}
			j++;
		}
		
		// Only _vertexCount-2 colours are filled in the loop above. The last two are set here by
		// vertex parity.
		for (; j<color.Length; j++) {
			if (j%2==0) {
				color[j] = Game.tintColor();
			} else {
				color[j] = Game.tintColorBegin();
			}
		}
	
		_currentMesh.vertices = vertices;
		_currentMesh.normals = normals;
		_currentMesh.uv = uvs;
		_currentMesh.triangles = tris;
		_currentMesh.colors = color;
		// RecalculateNormals derives normals from the triangles, replacing the (0,0,1) normals
		// assigned above.
		_currentMesh.RecalculateNormals();			
		
		_meshFilter.mesh = _currentMesh;
		
		// SendMessage calls makePolygon on every component of this GameObject that defines it,
		// once the new geometry is in place.
		SendMessage("makePolygon");
    }
	

	
	public void onPhysX(bool v) {
		_customPhysX.enabled = v;		
	}
}
