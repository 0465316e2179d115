using UnityEngine;

/// <summary>
/// The soul that rises from a defeated boss: StartCutscene shows it, lifts it and plays the ending cutscene.
/// </summary>
public class SoulEmerge : MonoBehaviour
{
    public GameObject soul;
    public float riseHeight = 3f;
    public float riseTime = 2f;
    public Cutscene cutscene;

    private Vector3 startPos;
    private float tween = 1;

    public void StartCutscene()
    {
        Debug.Log("Soul emerge: " + name);

        if (soul)
        {
            soul.SetActive(true);
            startPos = soul.transform.position;
            tween = 0;
        }

        if (cutscene)
        {
            cutscene.Trigger();
        }
    }

    void Update()
    {
        if (tween < 1)
        {
            tween = Mathf.Min(tween + Time.deltaTime / riseTime, 1);
            soul.transform.position = startPos + Vector3.up * riseHeight * tween;
        }
    }
}
