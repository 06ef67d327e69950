using UnityEngine;

/// <summary>
/// Ground follower: each frame, unless offYAlign is set, puts its object's y on the level's land.
/// </summary>
public class Spline : MonoBehaviour {
	public bool offYAlign;
	
	void Update () {
		Game g = Game.sharedGame();
		if (offYAlign || g == null) return;
		
		Vector3 p = transform.position;
		p.y = g.landBuilder.yFromCurrentMeshForOffset(p.x);
		transform.position = p;
	}
}
