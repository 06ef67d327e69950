using UnityEngine;

/// <summary>
/// Terrain strip generator. Even vertices follow a sine of a running phase, and odd vertices sit on
/// the y=-2 baseline, forming a triangle strip.
/// </summary>
public class DinamicLand : Pausable {
   	public float yOffset = 0.0f;
	/// <summary>
	/// The functors are static, and every Awake rebuilds them and resets the choice to functor1, so
	/// a later land instance undoes switchFunctor.
	/// </summary>
	private static Functor[] _functors;
	private static Functor _functor;
	
	private static float _lastY;
	
	private int _w = 999;
	
	private Mesh __currentMesh;
	
	/// <summary>
	/// The phase is static and keeps advancing across rebuilds and instances, which is what makes
	/// successive terrain differ.
	/// </summary>
	public static float previousStepValue = 500.0f;		
	public static float scaleValue = 100.0f;

	private CustomPhysX _customPhysX;	

	private delegate float Functor(float y);
	private float _l;
	
	private float _currentYOffset = 0.0f;
	
	private MeshFilter _meshFilter;
	
	public void recalculate() {
		initLand();
	}
	
	public static void switchFunctor(int key) {
		if (_functors.Length>key) {
			_functor = _functors[key];
		}
	}

	private void Awake() {
		_functors = new Functor[4];
		_functors[0] = new Functor(functor1);
		_functors[1] = new Functor(functor1_2);
		_functors[2] = new Functor(functor1_3);
		_functors[3] = new Functor(functorNull);
		
		_functor = new Functor(functor1);
	
		_meshFilter  = GetComponent<MeshFilter>();
		_customPhysX = GetComponent<CustomPhysX>();
		
		_l = 1.0f/_w;
	}
	
	private float functor1(float y) {
		return 1.0f;
	}
	
	private float functor1_2(float y) {
		return 0.5f;
	}
	
	private float functor1_3(float y) {
		return 0.3f;
	}
	
	private float functorNull(float y) {
		return 0.0f;
	}
	
	private float functorMP(float y) {
		return y + 1.0f;
	}



	private void initLand() {
		if (__currentMesh==null) {
			__currentMesh = _meshFilter.mesh;
		
			__currentMesh.Clear();
		}
		Vector3[] _vertices  = new Vector3[_w];
		Vector3[] _normals   = new Vector3[_w];
		Vector2[] _uvs       = new Vector2[_w];
		int[] _tris   = new int[((_w-2))*3];
		Color[] color = new Color[_w];
		
		int cntr = 0;
		for(int i = 0; i < _w; i ++)
		{
			if (i%2 == 0) {
				// scaleValue 100 sets the wavelength. Each vertex advances the phase by functor+1,
				// e.g. 2 with functor1, so a full 2π period spans about 314 vertices.
				_lastY = Mathf.Sin(previousStepValue/scaleValue) + yOffset + _currentYOffset;
				_vertices[i] = new Vector3(-i, _lastY , transform.position.z/scaleValue);	
				_uvs[i]   = new Vector2(i*_l, _vertices[i].y*_l);
			} else {
				_vertices[i] = new Vector3(-i, -2 , transform.position.z/scaleValue);	
				_uvs[i]   = new Vector2(i*_l, -2*_l);
			}
			
			_normals[i] = new Vector3(0, 0, 1);
			
			previousStepValue += functorMP(_functor(previousStepValue));
		}
		
		//FILL TRIANGLES
		int j = 0;
		// Triangle winding alternates with parity so all faces point the same way. There are _w-2
		// triangles for _w vertices.
		for (int i=0; i<(_w - 2); i++) {
			if (i%2==1) {
				_tris[i*3] = i;
				_tris[i*3+1] = i+1;
				_tris[i*3+2] = i+2;
				
				color[j] = Game.tintColorBegin();
			} else {
				_tris[i*3+2] = i;
				_tris[i*3+1] = i+1;
				_tris[i*3] = i+2;
				
				color[j] = Game.tintColor();
			}
			j++;
		}
		
		// Only _w-2 colours are filled in the loop above. The last two are set here by vertex
		// parity.
		for (; j<color.Length; j++) {
			if (j%2==0) {
				color[j] = Game.tintColor();
			} else {
				color[j] = Game.tintColorBegin();
			}
		}
	
		__currentMesh.vertices = _vertices;
		__currentMesh.normals = _normals;
		__currentMesh.uv = _uvs;
		__currentMesh.triangles = _tris;
		__currentMesh.colors = color;
		__currentMesh.RecalculateNormals();			
		
		_meshFilter.mesh = __currentMesh;
		
		// The collider is rebuilt from the new mesh by a component on the same object that handles
		// makePolygon.
		SendMessage("makePolygon");
    }
	

	
	public void onPhysX(bool v) {
		_customPhysX.enabled = v;		
	}
}
