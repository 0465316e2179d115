using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point the camera rig leans to, as hard as strength (0 none, 1 all the way) asks.
/// CameraMovementControl reads the ones in the scene from focusObjects.
/// </summary>
public class CameraFocusObject : MonoBehaviour
{
    public static readonly List<CameraFocusObject> focusObjects = new List<CameraFocusObject>();

    public float strength;

    void Awake()
    {
        focusObjects.Add(this);
    }

    void OnDestroy()
    {
        focusObjects.Remove(this);
    }
}
