/*
 * Plays an optional click sound when sound is on and sends invokeString through SendMessage to
 * invokeTarget, on a mouse press or on a touch routed to onTouch.
 */
using UnityEngine;

public class Clickable : MonoBehaviour
{
    public Component invokeTarget;
    public string invokeString;
    public AudioClip clickSound;

    void OnMouseDown()
    {
        proceed();
    }

    public void onTouch()
    {
        proceed();
    }

    public void proceed()
    {
        playClickSound();
        if (invokeTarget != null)
        {
            invokeTarget.SendMessage(invokeString);
        }
    }

    public void playClickSound()
    {
        if (clickSound && GameConfig.soundIsOn())
        {
            AudioSource.PlayClipAtPoint(clickSound, Camera.mainCamera.transform.position);
        }
    }
}
