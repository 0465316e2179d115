using UnityEngine;

/// <summary>
/// A point the camera rig leans to, as hard as strength (0 none, 1 all the way) asks.
/// </summary>
public class CameraFocusObject : MonoBehaviour
{
    public float strength;
    public float leanSpeed = 5f;

    void LateUpdate()
    {
        CameraMovementControl rig = CameraMovementControl.instance;

        if (rig != null && strength > 0)
        {
            rig.transform.position = Vector3.Lerp(rig.transform.position, transform.position, Mathf.Clamp01(strength) * leanSpeed * Time.deltaTime);
        }
    }
}
