/*
 * On every enable, logs the application version and a tag, then calls GameConfig.Load.
 */
using UnityEngine;

public class BootupMark : MonoBehaviour
{
    private void OnEnable()
    {
        Debug.Log("DEATH'S DOOR v" + Application.version);
        Debug.Log("STEAM");
        GameConfig.Load();
    }
}
