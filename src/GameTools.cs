/*
 * Sets Unity's global Time.timeScale, which every scaled timer follows.
 */
using UnityEngine;

public class GameTools
{
    public static void SetGameTimeScale(float scale)
    {
        Time.timeScale = scale;
    }
}
