using UnityEngine;

/// <summary>
/// A spawn point in a level. On load the one whose id matches currentSpawnID puts the player
/// there, facing its forward.
/// </summary>
public class LevelSpawn : MonoBehaviour
{
    public static string currentSpawnID = "";

    public string spawnId;

    void Start()
    {
        if (spawnId == currentSpawnID && PlayerGlobal.instance)
        {
            Debug.Log("LevelSpawn: spawn player at " + spawnId);
            PlayerGlobal.instance.SetPosition(transform.position, true, false);
            PlayerGlobal.instance.SetForward(transform.forward);
        }
    }
}
