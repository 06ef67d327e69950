using UnityEngine;

/// <summary>
/// A land piece's collider: while enabled, every active drop whose position lies inside the
/// piece's polygon bounces.
/// </summary>
public class CustomPhysX : MonoBehaviour {
	private Polygon _polygon = new Polygon();
	
	private void Awake() {
		CustomPsychics.register(this);
	}
	
	/// <summary>
	/// Even vertices are the surface, odd ones the baseline: the surface forwards and the baseline
	/// back close the land body, in world units.
	/// </summary>
	public void makePolygon() {
		Vector3[] vertices = GetComponent<MeshFilter>().mesh.vertices;
		Polygon p = new Polygon();
		for (int i = 0; i < vertices.Length; i += 2) {
			addPoint(p, vertices[i]);
		}
		for (int i = vertices.Length - 1; i > 0; i--) {
			if (i % 2 == 1) {
				addPoint(p, vertices[i]);
			}
		}
		_polygon = p;
	}
	
	private void addPoint(Polygon p, Vector3 vertex) {
		Vector3 worldPoint = transform.TransformPoint(vertex);
		p.Points.Add(new Vector(worldPoint.x, worldPoint.y));
	}
	
	private void FixedUpdate() {
		foreach (SinusoidalDrop d in SinusoidalDrop.allSinusoidalDrops()) {
			Vector3 p = d.transform.position;
			if (d.gameObject.active && _polygon.contains(p.x, p.y)) {
				d.customPhysXCollisionEnter();
			}
		}
	}
}
