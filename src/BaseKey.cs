using UnityEngine;

/// <summary>
/// A save key: locked until its id is set in the save's bool keys (an empty id is never locked).
/// </summary>
public class BaseKey : MonoBehaviour
{
    public string id;

    public bool IsLocked()
    {
        return !GameSave.GetSaveData().IsKeyUnlocked(id);
    }

    protected void Unlock()
    {
        Debug.Log("Key unlocked: " + id);
        GameSave.GetSaveData().SetKeyState(id, true);
    }
}
