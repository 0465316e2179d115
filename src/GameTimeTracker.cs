using UnityEngine;

/// <summary>
/// Counts the play time in real seconds, carrying on from the time stored in the current save.
/// </summary>
public class GameTimeTracker : MonoBehaviour
{
    public static GameTimeTracker instance;

    private float time;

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
        time = GameSave.GetSaveData().GetGameTime();
        Debug.Log("GameTimeTracker start: " + time);
    }

    void Update()
    {
        time += Time.unscaledDeltaTime;
    }

    public float GetTime()
    {
        return time;
    }
}
