/*
 * Trigger plays the PlayableDirector, taking one from the same GameObject when none is assigned,
 * then activates each non-null object in activateObjects.
 */
using UnityEngine;
using UnityEngine.Playables;

public class Cutscene : MonoBehaviour
{
    public PlayableDirector timeline;
    public GameObject[] activateObjects = new GameObject[0];

    public void Trigger()
    {
        Debug.Log("Cutscene: " + name);
        if (!timeline)
            timeline = GetComponent<PlayableDirector>();
        if (timeline)
            timeline.Play();

        for (int i = 0; i < activateObjects.Length; i++)
        {
            if (activateObjects[i] != null)
                activateObjects[i].SetActive(true);
        }
    }
}
