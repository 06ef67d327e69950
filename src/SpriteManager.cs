/*
 * Owns one Mesh on its GameObject and packs each sprite as a quad of four vertices and two
 * triangles, with sprite i at vertices 4i..4i+3. Sprites write into the shared vertices, UVs and
 * flags. newSprite and resize grow the arrays, and LateUpdate uploads only what the flags mark as
 * changed, rebuilding the whole mesh when the vertex count changes. The main sprite, made in
 * Awake, draws the object itself with corners in local space, while sprites from AddSprite take
 * world positions from their clients through Sprite.Transform. Update steps each sprite's
 * animation, and purge drops all sprites except the main one, which moves to slot 0.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Draws its sprites as quads of one mesh on its object: the main sprite showing the object
/// itself (local corners) and added sprites placed from their clients' transforms.
/// </summary>
public class SpriteManager : MonoBehaviour
{
	/// <summary>
	/// sizeX and sizeY are the main sprite's width and height in mesh units.
	/// </summary>
	public int sizeX;
	public int sizeY;
	public bool autoUpdateBounds = false;

	internal Mesh mesh;
	internal Vector3[] vertices = new Vector3[0];
	internal Vector2[] UVs = new Vector2[0];
	internal Color[] colors = new Color[0];
	internal int[] triIndices = new int[0];
	internal ArrayList activeBlocks = new ArrayList();
	internal ArrayList activeBillboards = new ArrayList();
	/// <summary>
	/// Set by sprites, resize and placeMainSprite, and cleared by LateUpdate once the mesh has the
	/// new data.
	/// </summary>
	internal bool vertCountChanged, uvsChanged, colorsChanged, updateBounds;

	ArrayList sprites = new ArrayList();
	Sprite _mainSprite;

	/// <summary>
	/// Reuses an existing MeshFilter or adds one, and always gives it a fresh Mesh.
	/// </summary>
	protected void Awake()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
		{
			filter = gameObject.AddComponent<MeshFilter>();
		}
		mesh = new Mesh();
		filter.mesh = mesh;
		// Made now so that a TextureMap is configured before the first configurate call.
		mainSprite();
	}

	public Sprite mainSprite()
	{
		if (_mainSprite == null)
		{
			TextureMap map = GetComponent<TextureMap>();
			bool mapped = map != null && map.config != null;
			// configure returns the pixel rectangle to show, measured from the texture's top-left.
			Rect r = mapped ? map.configure(this) : new Rect(0, 0, 0, 0);
			_mainSprite = newSprite(gameObject, sizeX, sizeY, false);
			if (mapped)
			{
				// The bottom edge is y + height because y counts down from the top. For example, y
				// 10 and height 20 on a texture 256 high give lowerLeftUV.y = 1 - 30/256.
				setPixelUVs(_mainSprite, r.x, r.y + r.height, r.width, r.height);
			}
			else
			{
				// No map, so the default UVs span the whole texture.
				_mainSprite.SetUVs();
			}
			placeMainSprite();
		}
		return _mainSprite;
	}

	/// <summary>
	/// The main sprite shows pixelRect (left, top, width, height from the texture's top-left) at
	/// sizeX x sizeY.
	/// </summary>
	public void reconfigureByTextureMap(Rect pixelRect)
	{
		Sprite s = mainSprite();
		s.SetSize(sizeX, sizeY);
		placeMainSprite();
		setPixelUVs(s, pixelRect.x, pixelRect.y + pixelRect.height, pixelRect.width, pixelRect.height);
	}

	/// <summary>
	/// Pixel coordinates are measured from the texture's top-left corner.
	/// </summary>
	public Sprite AddSprite(GameObject client, float width, float height, int leftPixelX, int bottomPixelY, int pixelWidth, int pixelHeight, bool billboarded)
	{
		Sprite s = newSprite(client, width, height, billboarded);
		(billboarded ? activeBillboards : activeBlocks).Add(s);
		// bottomPixelY is the quad's bottom edge, counted down from the texture's top.
		setPixelUVs(s, leftPixelX, bottomPixelY, pixelWidth, pixelHeight);
		// Places the new quad at once, so it shows before any later Transform call.
		s.Transform();
		return s;
	}

	public void Transform(Sprite sprite)
	{
		sprite.Transform();
	}

	// The index the next added sprite gets.
	public int lastSpriteIndex()
	{
		return sprites.Count;
	}

	/// <summary>
	/// Shifts every vertex from sprite index start onward, including the main sprite when start is
	/// 0. Start 3 moves vertices 12 and up. A later Transform on a sprite overwrites its shift.
	/// </summary>
	public void translateSprites(float x, float y, float z, int start)
	{
		Vector3 d = new Vector3(x, y, z);
		for (int i = start * 4; i < vertices.Length; i++)
		{
			vertices[i] += d;
		}
		updateBounds = true;
	}

	/// <summary>
	/// The main quad is copied to slot 0 before resize, because resize keeps only the leading
	/// entries. resize also sets vertCountChanged, so the next LateUpdate rebuilds the cleared
	/// mesh. Without a main sprite, the arrays shrink to zero length.
	/// </summary>
	public void purge()
	{
		sprites.Clear();
		activeBlocks.Clear();
		activeBillboards.Clear();
		if (_mainSprite != null)
		{
			System.Array.Copy(vertices, _mainSprite.mv1, vertices, 0, 4);
			System.Array.Copy(UVs, _mainSprite.mv1, UVs, 0, 4);
			_mainSprite.SetIndex(0);
			sprites.Add(_mainSprite);
		}
		resize();
		if (mesh != null)
		{
			mesh.Clear();
		}
	}

	public void applyOpacity(float level)
	{
		// Reading renderer.material gives this renderer its own material instance, so other
		// objects sharing the material keep their alpha.
		Color c = renderer.material.GetColor("_TintColor");
		c.a = level;
		renderer.material.SetColor("_TintColor", c);
	}

	/// <summary>
	/// Restarts each sprite's current animation at its first frame.
	/// </summary>
	public void updateFirstStepAnimation()
	{
		for (int i = 0; i < sprites.Count; i++)
		{
			((Sprite)sprites[i]).ShowFirstFrame();
		}
	}

	public void LateUpdateDeltaTime(float dt)
	{
		for (int i = 0; i < sprites.Count; i++)
		{
			((Sprite)sprites[i]).StepAnim(dt);
		}
	}

	// Animations step here rather than in LateUpdate, which LinkedSpriteManager replaces.
	protected void Update()
	{
		LateUpdateDeltaTime(Time.deltaTime);
	}

	void LateUpdate()
	{
		if (vertCountChanged)
		{
			// The mesh is cleared before the new arrays are set, so the old triangle indices never
			// refer past a shorter vertex array.
			mesh.Clear();
			mesh.vertices = vertices;
			mesh.uv = UVs;
			mesh.colors = colors;
			mesh.triangles = triIndices;
			vertCountChanged = uvsChanged = colorsChanged = false;
			updateBounds = true;
		}
		else
		{
			// updateBounds also stands for "vertices moved": every writer of vertices sets it.
			if (updateBounds)
			{
				mesh.vertices = vertices;
			}
			if (uvsChanged)
			{
				mesh.uv = UVs;
				uvsChanged = false;
			}
			if (colorsChanged)
			{
				mesh.colors = colors;
				colorsChanged = false;
			}
		}
		if (updateBounds || autoUpdateBounds)
		{
			mesh.RecalculateBounds();
			updateBounds = false;
		}
	}

	Sprite newSprite(GameObject client, float width, float height, bool billboarded)
	{
		// The new sprite's index is the count before it is added, so its slots match its position
		// in sprites.
		Sprite s = new Sprite(this, client, sprites.Count, width, height, billboarded);
		sprites.Add(s);
		resize();
		return s;
	}

	// Sizes the mesh arrays to the sprite count, keeping the leading vertices and UVs.
	void resize()
	{
		int count = sprites.Count;
		Vector3[] v = new Vector3[count * 4];
		Vector2[] uv = new Vector2[count * 4];
		// Vertices and UVs keep their leading entries, while colours are reset to white and
		// triangles are rebuilt for every quad.
		int keep = Mathf.Min(vertices.Length, v.Length);
		System.Array.Copy(vertices, v, keep);
		System.Array.Copy(UVs, uv, keep);
		vertices = v;
		UVs = uv;
		colors = new Color[count * 4];
		triIndices = new int[count * 6];
		for (int i = 0; i < count; i++)
		{
			int q = i * 4;
			colors[q] = colors[q + 1] = colors[q + 2] = colors[q + 3] = Color.white;
			// Each quad's triangles run top-left, top-right, bottom-right and then top-left,
			// bottom-right, bottom-left: clockwise as seen looking along +z.
			triIndices[i * 6] = q;
			triIndices[i * 6 + 1] = q + 3;
			triIndices[i * 6 + 2] = q + 2;
			triIndices[i * 6 + 3] = q;
			triIndices[i * 6 + 4] = q + 2;
			triIndices[i * 6 + 5] = q + 1;
		}
		vertCountChanged = true;
	}

	void placeMainSprite()
	{
		// Local corners are copied as they are, so the main quad moves with the object's own
		// transform.
		vertices[_mainSprite.mv1] = _mainSprite.v1;
		vertices[_mainSprite.mv2] = _mainSprite.v2;
		vertices[_mainSprite.mv3] = _mainSprite.v3;
		vertices[_mainSprite.mv4] = _mainSprite.v4;
		updateBounds = true;
	}

	void setPixelUVs(Sprite s, float left, float bottom, float width, float height)
	{
		Texture tex = renderer.material.mainTexture;
		if (tex != null)
		{
			// Divides by the texture size and flips y, because UV y runs up from the bottom. Left
			// 64, bottom 128 and size 32 on a 256x256 texture give lowerLeftUV (0.25, 0.5) and
			// uvDimensions (0.125, 0.125). With no texture, the sprite's earlier UV values are
			// written unchanged.
			s.lowerLeftUV = new Vector2(left / tex.width, 1 - bottom / tex.height);
			s.uvDimensions = new Vector2(width / tex.width, height / tex.height);
		}
		s.SetUVs();
	}
}
