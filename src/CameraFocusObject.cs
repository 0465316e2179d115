using UnityEngine;

/// <summary>
/// A point the camera rig leans to, as hard as strength (0 none, 1 all the way) asks.
/// CameraMovementControl reads it.
/// </summary>
public class CameraFocusObject : MonoBehaviour
{
    public float strength;
}
