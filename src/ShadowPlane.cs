using UnityEngine;

/// <summary>
/// Marker component that FlowButtonZone requires; it has no members.
/// </summary>
public class ShadowPlane : MonoBehaviour {
}
