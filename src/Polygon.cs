using UnityEngine;
using System.Collections;

/// <summary>
/// A closed polygon of Vector points with an even-odd inside test.
/// </summary>
public class Polygon {
	public ArrayList Points = new ArrayList();
	
	public bool contains(float x, float y) {
		bool inside = false;
		for (int i = 0, j = Points.Count - 1; i < Points.Count; j = i++) {
			Vector a = (Vector)Points[i];
			Vector b = (Vector)Points[j];
			// Counts the edges that a ray from (x, y) towards +x crosses.
			if ((a.Y > y) != (b.Y > y) && x < (b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X) {
				inside = !inside;
			}
		}
		return inside;
	}
}
