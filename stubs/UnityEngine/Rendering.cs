// Stand-in for Unity's rendering, camera and audio classes (not Unity): nothing is drawn or played;
// materials, textures, meshes and audio sources keep the state that scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// In this stub any name gives a new shader that carries the name, while Unity's
		/// Shader.Find returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture : Object
	{
		public int width;
		public int height;
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); }

		public void CopyPropertiesFromMaterial(Material m)
		{
			shader = m.shader;
			_colors = new Dictionary<string, Color>(m._colors);
			_textures = new Dictionary<string, Texture>(m._textures);
			_scales = new Dictionary<string, Vector2>(m._scales);
			_offsets = new Dictionary<string, Vector2>(m._offsets);
		}

		static T get<T>(Dictionary<string, T> d, string key, T fallback) { T v; return d.TryGetValue(key, out v) ? v : fallback; }

		public Color GetColor(string property) { return get(_colors, property, Color.white); }
		public void SetColor(string property, Color c) { _colors[property] = c; }
		public Texture GetTexture(string property) { return get(_textures, property, null); }
		public void SetTexture(string property, Texture t) { _textures[property] = t; }
		public Vector2 GetTextureScale(string property) { return get(_scales, property, Vector2.one); }
		public void SetTextureScale(string property, Vector2 v) { _scales[property] = v; }
		public Vector2 GetTextureOffset(string property) { return get(_offsets, property, Vector2.zero); }
		public void SetTextureOffset(string property, Vector2 v) { _offsets[property] = v; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material _sharedMaterial;
		[NonSerialized] Material _ownMaterial;

		public Material sharedMaterial { get { return _sharedMaterial; } set { _sharedMaterial = value; } }

		// The first read makes a copy of the shared material that this renderer alone uses, as Unity does.
		public Material material {
			get {
				if (_ownMaterial == null || _ownMaterial != _sharedMaterial)
					_ownMaterial = _sharedMaterial = _sharedMaterial != null ? new Material(_sharedMaterial) : new Material(Shader.Find("Diffuse"));
				return _ownMaterial;
			}
			set { _sharedMaterial = _ownMaterial = value; }
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];

		public void Clear() { vertices = normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		/// <summary>
		/// Normals are left as they were set, while Unity's RecalculateNormals computes them from
		/// the triangles and vertices.
		/// </summary>
		public void RecalculateNormals() { }
		/// <summary>
		/// This does nothing here, while Unity recomputes the mesh's bounding box from its
		/// vertices.
		/// </summary>
		public void RecalculateBounds() { }

		internal Mesh copy()
		{
			return new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), normals = (Vector3[])normals.Clone(), uv = (Vector2[])uv.Clone(), colors = (Color[])colors.Clone(), triangles = (int[])triangles.Clone() };
		}
	}

	public class MeshFilter : Component
	{
		Mesh _sharedMesh;
		[NonSerialized] Mesh _ownMesh;

		public Mesh sharedMesh { get { return _sharedMesh; } set { _sharedMesh = value; } }

		public Mesh mesh {
			get {
				if (_ownMesh == null || _ownMesh != _sharedMesh)
					_ownMesh = _sharedMesh = _sharedMesh != null ? _sharedMesh.copy() : new Mesh();
				return _ownMesh;
			}
			set { _sharedMesh = _ownMesh = value; }
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public enum RenderingPath { UsePlayerSettings, VertexLit, Forward, DeferredLighting }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;

		public static Camera main {
			get {
				foreach (Camera c in (Camera[])Engine.find(typeof(Camera), false))
					if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public float GetScreenWidth() { return Screen.width; }
		public float GetScreenHeight() { return Screen.height; }

		/// <summary>
		/// This always maps as an orthographic view of half-height orthographicSize, whatever
		/// renderingPath holds, while Unity projects in perspective unless the camera is
		/// orthographic; for example, on a 1024x768 screen with size 5, p.x 768 gives (0.75 - 0.5)
		/// * 2 * 5 * 4/3 ≈ 3.33 before the camera's rotation and position are applied.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Transform t = transform;
			float x = (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect;
			float y = (p.y / Screen.height - 0.5f) * 2 * orthographicSize;
			return t.position + t.rotation * new Vector3(x, y, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((local.x / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
				(local.y / (2 * orthographicSize) + 0.5f) * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.rotation * Vector3.forward); }
	}

	public class GUIStyle { }

	public class Animation : Behaviour { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		[NonSerialized] bool _playing;

		public bool isPlaying { get { return _playing; } }
		public void Play() { _playing = true; }
		public void Stop() { _playing = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}
}
