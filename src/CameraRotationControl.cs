using UnityEngine;

/// <summary>
/// Turns the camera rig between fixed views. A turn runs for 1/speed seconds; Rotate takes no new
/// turn until it ends.
/// </summary>
public class CameraRotationControl : MonoBehaviour
{
    public static CameraRotationControl instance;

    private Quaternion startRotation;
    private Quaternion fromRotation;
    private Quaternion toRotation;
    private float tween = 1;
    private float turnSpeed = 1;

    void Awake()
    {
        instance = this;
        startRotation = transform.rotation;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Update()
    {
        if (tween < 1)
        {
            tween += Time.deltaTime * turnSpeed;
            if (tween > 1)
            {
                tween = 1;
            }
            transform.rotation = Quaternion.Slerp(fromRotation, toRotation, Mathf.SmoothStep(0, 1, tween));
        }
    }

    public bool IsRotating()
    {
        return tween < 1;
    }

    /// <summary>
    /// Turns to angle degrees of yaw from the starting view. Refused (false) while a turn runs.
    /// </summary>
    public bool Rotate(float angle, float speed)
    {
        if (IsRotating())
        {
            Debug.Log("Camera rotation refused, already rotating");
            return false;
        }
        startTurn(startRotation * Quaternion.Euler(0, angle, 0), speed);
        return true;
    }

    public void RotateTo(Vector3 rotation, float speed)
    {
        startTurn(Quaternion.Euler(rotation), speed);
    }

    public void Reset(float speed)
    {
        startTurn(startRotation, speed);
    }

    void startTurn(Quaternion target, float speed)
    {
        fromRotation = transform.rotation;
        toRotation = target;
        turnSpeed = speed;
        tween = 0;
    }
}
