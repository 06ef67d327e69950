/*
 * Scales the object by a factor times additionalScaleValue, then shifts it toward a chosen edge or
 * corner by the scaled offsetValue plus the fixed xOffset and yOffset.
 */
using UnityEngine;

public class Scalable : MonoBehaviour {
	public enum _OffsetMethod {
		Center	=	0,
		Left,
		Top,
		Right,
		Bottom,
		LeftTop,
		LeftBottom,
		RightTop,
		RightBottom,
		TopLeft		=	LeftTop,
		TopRight	=	RightTop,
		BottomLeft	=	LeftBottom,
		BottomRight	=	RightBottom
	};

	public float xOffset = 0;
	public float yOffset = 0;
	public float offsetValue = 0;
	public _OffsetMethod offsetMethod = _OffsetMethod.Center;
	public float additionalScaleValue = 1.0f;

	public void scaleFor(float mul) {
		var scale = gameObject.transform.localScale;
		
		// All three axes are scaled, z included.
		scale *= mul * additionalScaleValue;
		gameObject.transform.localScale = scale;
		var x = 0.0f;
		var y = 0.0f;

		// offsetValue is scaled in place, so repeated calls compound: calling with mul 2 twice
		// turns 10 into 40 when additionalScaleValue is 1.
		offsetValue *= mul * additionalScaleValue;
		// Every value has a case, some under an alias's name; Center moves nothing.
		switch(offsetMethod) {
		case _OffsetMethod.Center:
			break;
		case _OffsetMethod.Left:
			x = offsetValue;
			break;
		case _OffsetMethod.Top:
			y = offsetValue;
			break;
		case _OffsetMethod.Right:
			x = -offsetValue;
			break;
		case _OffsetMethod.Bottom:
			y = -offsetValue;
			break;
		case _OffsetMethod.LeftTop:
			x = offsetValue;
			y = offsetValue;
			break;
		case _OffsetMethod.BottomLeft:
			y = -offsetValue;
			x = offsetValue;
			break;
		case _OffsetMethod.TopRight:
			y = offsetValue;
			x = -offsetValue;
			break;
		case _OffsetMethod.RightBottom:
			x = -offsetValue;
			y = -offsetValue;
			break;
		}
		
		x += xOffset;
		y += yOffset;

		// Translate uses local axes, so a rotated object moves along its rotated axes. Left and
		// Top produce positive x and y here.
		gameObject.transform.Translate(x, y, 0);


	}

}
