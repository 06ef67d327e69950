using UnityEngine;

/// <summary>
/// Fits the main camera's orthographic size to the target's box (or its scale if it has no
/// collider) so the playfield fills the screen, then places the camera relative to followTarget.
/// </summary>
public class ScreenConfig : MonoBehaviour
{
    private const float Range = 5000f;
    public GameObject target;
    public GameObject followTarget;
    public void Start()
    {
        configureScreen();
    }
    public void configureScreen()
    {

        float height = 0f;
        float width = 0f;

        if (target.collider)
        {
            width = (target.collider as BoxCollider).size.x;
            height = (target.collider as BoxCollider).size.y;
        }
        else
        {
            width = target.transform.localScale.x;
            height = target.transform.localScale.y;
        }

        // When the screen is narrower than the target, height decides the size; otherwise width
        // divided by aspect, so the target fills the screen and its sides or its top and bottom
        // are cut (CameraFollowTo follows the hedgehog vertically on wide screens).
        if (Camera.main.aspect <= width / height)
        {
            Camera.main.orthographicSize = height / 2;
        }
        else
        {
            Camera.main.orthographicSize = width / 2 / Camera.main.aspect;
        }

        if (followTarget != null)
        {
            // followTarget must carry a BoxCollider; the cast gives null otherwise and this line
            // throws.
            float followTargetHeight = (followTarget.collider as BoxCollider).size.y;
            Camera.main.transform.position = new Vector3(target.transform.position.x, followTarget.transform.position.y + Camera.main.orthographicSize - followTargetHeight / 2 - 70, Camera.main.transform.position.z);
        }
    }
}
