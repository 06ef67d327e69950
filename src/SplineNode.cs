/*
 * A point in a chain linked through next; init copies x and y from the anchor's world position,
 * and the anchor falls back to the node's own GameObject.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SplineNode : MonoBehaviour {
    public float x;
    public float y;
	public SplineNode next;
	public GameObject splineAnchor;
	
	public SplineNode(float nx, float ny) {
		x = nx;
		y = ny;
	}

    void Reset()
    {
        splineAnchor = this.gameObject;
    }

    void Start()
    {
        if (splineAnchor == null)
        {
            splineAnchor = this.gameObject;
        }
    }

	public void init() {
		if (splineAnchor != null) {
			x = splineAnchor.transform.position.x;
			y = splineAnchor.transform.position.y;
		}
	}
}
