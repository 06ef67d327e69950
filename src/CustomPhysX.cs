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
		Vector3[] v = GetComponent<MeshFilter>().mesh.vertices;
		Polygon p = new Polygon();
		for (int i = 0; i < v.Length; i += 2) {
			addPoint(p, v[i]);
		}
		for (int i = v.Length - 1; i > 0; i--) {
			if (i % 2 == 1) {
				addPoint(p, v[i]);
			}
		}
		_polygon = p;
	}
	
	private void addPoint(Polygon p, Vector3 v) {
		Vector3 w = transform.TransformPoint(v);
		p.Points.Add(new Vector(w.x, w.y));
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
