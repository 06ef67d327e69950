/*
 * Keeps three copies of a land template side by side (prev, curr, next) under one container and
 * scrolls them left through moveIt. A distance counter, set in Start and reduced by each move,
 * decides when the three segments rotate: the old prev becomes next, is repositioned and
 * regenerated. Start must run before moveIt or the height queries, because it creates the
 * segments, caches their meshes and replaces template. The height queries read vertex y values
 * from the current mesh, or from the next mesh once the offset passes one width.
 */
using UnityEngine;

public class LandBuilder : MonoBehaviour
{
    public GameObject prev;
    public GameObject curr;
    public GameObject next;

    /// <summary>
    /// When true, each segment that becomes next during a rotation has physics switched on.
    /// </summary>
    public bool physicsOn = false;

    Mesh _prevMesh;
    Mesh _currMesh;
    Mesh _nextMesh;

    DinamicLand _prevDL;
    public DinamicLand currentLand;
    DinamicLand _nextDL;
    public GameObject template = null;
    public float width = 0;
    public GameObject target = null;
    
    private int _width;
    private GameObject _landContainer;

    /// <summary>
    /// Rotation counter. Example with width 10: Start sets 20, and moveIt(1) leaves 19, which is
    /// above 10 - 3 = 7, so the segments rotate and the counter drops to 12. At most one rotation
    /// happens per call.
    /// </summary>
    private float _toNextRecalc = 0f;
    /// <summary>
    /// Subtracted from width in both the rotation threshold and the rotation step, and added to the
    /// new next segment's x.
    /// </summary>
    private float _accuracyXOffset = 3f;

    void Awake()
    {
        // A non-positive width falls back to the template's x scale; _width keeps a truncated
        // integer copy for vertex index wrapping.
        if(width <= 0)
        {
            width = template.transform.localScale.x;
        }
        _width = (int)width;
    }

    /// <summary>
    /// Returns the height of the vertex under an offset, scaled by 50, or fallback when no usable
    /// vertex is found.
    /// </summary>
    public float yFromCurrentMeshForOffset(float offset, float fallback = 0)
    {
        // Example: curr at x 5 and offset 2 give vertexPosition = 4, so vertex 4. With width 10,
        // 12.5 gives vertex 12 - 10 = 2 in the next mesh.
        float vertexPosition = curr.transform.position.x - offset + 1;
        int vertIndex = (int)vertexPosition;
        Mesh mesh = _currMesh;
        // The test uses float width but the wrap subtracts the truncated _width.
        if(vertexPosition >= width)
        {
            vertIndex = vertIndex - _width;
            mesh = _nextMesh;
        }

        

        // Index 0 and out-of-range indices return fallback unchanged.
        if (vertIndex > 0 && vertIndex < mesh.vertices.Length)
        {
            // Odd indices step back to the preceding even vertex, so index 3 reads vertex 2.
            if (vertIndex % 2 == 1)
            {
                vertIndex--;
            }

            return mesh.vertices[vertIndex].y * 50f;
        }

        return fallback;
    }

    /// <summary>
    /// Picks the next mesh once curr's x minus offset reaches width; unlike
    /// yFromCurrentMeshForOffset, this test adds no 1.
    /// </summary>
    public Mesh currentMeshForOffset(float offset)
    {
        if (curr.transform.position.x - offset >= width)
        {
            return _nextMesh;
        }
        return _currMesh;
    }

	void Start ()
	{
        _landContainer = new GameObject("Land container");

        Vector3 pos = template.transform.position;
        // All three copies start at the template position; prev and next are then shifted one
        // width left and right.
        this.prev = (GameObject)Instantiate(template, pos, Quaternion.identity);
        this.curr = (GameObject)Instantiate(template, pos, Quaternion.identity);
        this.next = (GameObject)Instantiate(template, pos, Quaternion.identity);
        
        this.prev.transform.Translate(-this.width, 0, 0);
        this.next.transform.Translate(this.width, 0, 0);

        currentLand = this.curr.GetComponent<DinamicLand>();
        _nextDL = this.next.GetComponent<DinamicLand>();
        _prevDL = this.prev.GetComponent<DinamicLand>();

        // Only the next segment is regenerated here.
        _nextDL.recalculate();

        Destroy(template);

        _prevMesh = prev.gameObject.GetComponent<MeshFilter>().mesh;
        _currMesh = curr.gameObject.GetComponent<MeshFilter>().mesh;
        _nextMesh = next.gameObject.GetComponent<MeshFilter>().mesh;

        // Parenting all three segments lets moveIt scroll them with a single Translate.
        prev.transform.parent = _landContainer.transform;
        curr.transform.parent = _landContainer.transform;
        next.transform.parent = _landContainer.transform;
        
        // The template object is destroyed above, so template now refers to the current segment.
        template = curr;

        _toNextRecalc = width * 2f;
    }

    /// <summary>
    /// Rotates left: a takes b, b takes c, and c takes a's old value.
    /// </summary>
    private void cycleLands<TYPE>(ref TYPE a, ref TYPE b, ref TYPE c)
    {
        var swap = a;
        a = b; 
        b = c;
        c = swap;
    }

    private void recalculate()
    {
        if(_toNextRecalc > (width - _accuracyXOffset))
        {
            _toNextRecalc = _toNextRecalc - (width - _accuracyXOffset);
            Vector3 lastPos = next.transform.position;
            
            // The same rotation is applied to objects, components and meshes so the three parallel
            // sets stay aligned.
            cycleLands<GameObject>(ref prev, ref curr, ref next);
            cycleLands<DinamicLand>(ref _prevDL, ref currentLand, ref _nextDL);
            cycleLands<Mesh>(ref _prevMesh, ref _currMesh, ref _nextMesh);

            next.transform.position = new Vector3(
                lastPos.x - width + _accuracyXOffset,
                lastPos.y, 
                lastPos.z
            );

            _nextDL.recalculate();

            // The segment that is now prev loses physics.
            _prevDL.onPhysX(false);

            if(physicsOn)
            {
                _nextDL.onPhysX(true);
            }
        }
    }

    public void moveIt(float offsetX)
    {
        // The container moves opposite to offsetX.
        _landContainer.transform.Translate(-offsetX, 0, 0);
        _toNextRecalc = _toNextRecalc - offsetX;
        this.recalculate();
    }
}
