/*
 * Each frame, raycasts from the main camera for every touch that has just begun and sends
 * "onTouch" with the touch's screen position to the object that was hit.
 */
using System;
using UnityEngine;

[AddComponentMenu("Flow/TouchController")]
public class TouchController : MonoBehaviour
{
    public void Update() {
		RaycastHit hit;

        for (int i = 0; i < Input.touchCount; i++) {
            if (Input.GetTouch(i).phase == TouchPhase.Began) {        
                var ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
                if (Physics.Raycast(ray, out hit)) {
                    hit.transform.gameObject.SendMessage("onTouch", Input.GetTouch(i).position);
                }
            }
        }
    }
}
