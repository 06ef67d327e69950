/*
 * A five-float holder ordered by w alone, so sorting a collection of them orders by w and ignores
 * the other fields.
 */
using System;

public class Vector5 : IComparable {
	public float x;
	public float y;
	public float z;
	public float w;
	public float s;

	public Vector5(float xx, float yy, float zz, float ww, float ss) {
		x = xx;
		y = yy;
		z = zz;
		w = ww;
		s = ss;
	}

	public int CompareTo(object v2) {
		float otherW = ((Vector5)v2).w;

		if(otherW == w) return 0;
		if(otherW < w) return 1;

		return -1;
	}
}
