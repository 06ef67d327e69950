using UnityEngine;

/// <summary>
/// A 2D point of a Polygon.
/// </summary>
public class Vector {
	public float X;
	public float Y;
	
	public Vector(float x, float y) {
		X = x;
		Y = y;
	}
}
