using UnityEngine;

/// <summary>
/// The camera rig: follows its target with some lag, leaning towards any CameraFocusObject.
/// The cameras and the HBAO component sit under it. Disabling it (screenshot mode) leaves the rig where it is.
/// </summary>
public class CameraMovementControl : MonoBehaviour
{
    public static CameraMovementControl instance;

    public Transform target;
    public Vector3 focusOffset = Vector3.up;
    public float followSpeed = 5f;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Start()
    {
        if (target == null && PlayerGlobal.instance)
        {
            target = PlayerGlobal.instance.transform;
        }
    }

    void LateUpdate()
    {
        if (target)
        {
            // Focus objects (a boss) pull the point followed towards them by their strength.
            Vector3 goal = target.position;
            foreach (CameraFocusObject focus in CameraFocusObject.focusObjects)
            {
                if (focus.gameObject.activeInHierarchy)
                {
                    goal = Vector3.Lerp(goal, focus.transform.position, Mathf.Clamp01(focus.strength));
                }
            }
            transform.position = Vector3.Lerp(transform.position, goal, Time.deltaTime * followSpeed);
        }
    }

    /// <summary>
    /// The point the camera looks at: the rig's position raised by the focus offset.
    /// </summary>
    public Vector3 GetFocusPos()
    {
        return transform.position + focusOffset;
    }
}
