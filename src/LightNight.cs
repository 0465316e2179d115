using UnityEngine;

/// <summary>
/// Switches a scene's day and night lighting objects. nightTime is the one state for the whole
/// game; each LightNight follows it, so toggling it directly (the bell) also switches the lights.
/// </summary>
public class LightNight : MonoBehaviour
{
    public static bool nightTime;

    public GameObject[] dayObjects;
    public GameObject[] nightObjects;

    private bool shownNight;

    void Start()
    {
        apply();
    }

    void Update()
    {
        if (shownNight != nightTime)
        {
            apply();
        }
    }

    void apply()
    {
        shownNight = nightTime;
        for (int i = 0; i < dayObjects.Length; i++)
        {
            dayObjects[i].SetActive(!nightTime);
        }
        for (int i = 0; i < nightObjects.Length; i++)
        {
            nightObjects[i].SetActive(nightTime);
        }
    }

    public static void SetNightState(bool value)
    {
        Debug.Log("Set night state: " + value);
        nightTime = value;
        foreach (LightNight ln in FindObjectsOfType<LightNight>())
        {
            ln.apply();
        }
    }
}
