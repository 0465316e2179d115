using UnityEngine;

public class MouseCursor : MonoBehaviour
{
    public static MouseCursor instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// Direction on the ground from the player (or the screen centre) towards the mouse, turned with the camera.
    /// </summary>
    public Vector3 GetAimVector()
    {
        Camera cam = PlayerGlobal.GetCamera();
        Vector3 origin = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
        if (PlayerGlobal.instance && cam)
        {
            origin = cam.WorldToScreenPoint(PlayerGlobal.instance.transform.position);
            origin.z = 0;
        }

        Vector3 offset = Input.mousePosition - origin;
        offset.z = offset.y;
        offset.y = 0;
        offset.Normalize();

        if (cam)
        {
            offset = Quaternion.Euler(0, cam.transform.rotation.eulerAngles.y, 0) * offset;
        }
        return offset;
    }
}
