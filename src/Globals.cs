using UnityEngine;

/// <summary>
/// Scene-wide settings shared by the game's scripts.
/// </summary>
public class Globals : MonoBehaviour
{
    public static Globals instance;

    public LayerMask solidLayersIncHookshot;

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
}
