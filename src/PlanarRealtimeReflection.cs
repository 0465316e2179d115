using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A reflective plane (its up axis is the normal): each frame it puts its reflection camera at the
/// mirror image of the game camera. The reflections option switches every one of them.
/// </summary>
public class PlanarRealtimeReflection : MonoBehaviour
{
    public Camera reflectionCamera;

    private static bool reflectionsOn = true;
    private static List<PlanarRealtimeReflection> reflections = new List<PlanarRealtimeReflection>();

    void Awake()
    {
        reflections.Add(this);
        apply(reflectionsOn);
    }

    void OnDestroy()
    {
        reflections.Remove(this);
    }

    void LateUpdate()
    {
        Camera cam = PlayerGlobal.GetCamera();
        if (cam == null || reflectionCamera == null)
        {
            return;
        }
        Vector3 n = transform.up;
        Transform c = cam.transform;
        reflectionCamera.transform.position = c.position - 2 * Vector3.Dot(c.position - transform.position, n) * n;
        Vector3 forward = c.forward - 2 * Vector3.Dot(c.forward, n) * n;
        Vector3 up = c.up - 2 * Vector3.Dot(c.up, n) * n;
        reflectionCamera.transform.rotation = Quaternion.LookRotation(forward, up);
        reflectionCamera.fieldOfView = cam.fieldOfView;
    }

    void apply(bool value)
    {
        enabled = value;
        if (reflectionCamera)
        {
            reflectionCamera.enabled = value;
        }
    }

    public static void SetGameConfigReflections(bool value)
    {
        Debug.Log("Reflections: " + value);
        reflectionsOn = value;
        for (int i = 0; i < reflections.Count; i++)
        {
            reflections[i].apply(value);
        }
    }
}
