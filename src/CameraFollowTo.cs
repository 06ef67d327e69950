/*
 * Keeps the main camera on a target after the screen is sized: it takes the target's height only
 * while that height stays inside a band set by a limit box, and takes the target's X when X is
 * unlocked.
 */
using UnityEngine;

public class CameraFollowTo : MonoBehaviour {
    public GameObject target;
    public GameObject limitBox;
    public bool hasLimits = true;
    public bool lockedX = true;
    public bool lockedY = false;
    public GUIStyle guistyle;
	
    private Vector3 startPosition;
    private float factUpLimit;
    private float factDownLimit;
    private float heightOfLimitBox = 0;

    void Start ()
    {
        gameObject.GetComponent<ScreenConfig>().configureScreen();
        heightOfLimitBox = ((BoxCollider)limitBox.collider).size.y;
        factUpLimit = limitBox.transform.position.y  + heightOfLimitBox - Camera.main.orthographicSize  / Camera.main.aspect;
        factDownLimit = limitBox.transform.position.y  - heightOfLimitBox + Camera.main.orthographicSize  / Camera.main.aspect;
        // With hasLimits false the component disables itself, so LateUpdate never runs and nothing
        // follows.
        enabled = hasLimits;
    }
	
    void LateUpdate ()
    {
        float deltaY = target.transform.position.y - transform.position.y;
		
        if (!lockedY) {
            float newY = transform.position.y + deltaY;
			
            // The band shrinks by twice orthographicSize on each side; a newY outside it leaves
            // the camera's Y unchanged for that frame.
            if (newY < factUpLimit - Camera.main.orthographicSize * 2 && newY > factDownLimit + Camera.main.orthographicSize * 2)
            {
                transform.position = new Vector3(transform.position.x, newY, transform.position.z);
            }
        }
        if (!lockedX) {
            transform.position = new Vector3(target.transform.position.x, transform.position.y, transform.position.z);
        }
    }
}
