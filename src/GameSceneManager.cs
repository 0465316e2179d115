using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSceneManager : MonoBehaviour
{
    public static string titleScene = "TitleScreen";
    const float defaultFadeInTime = 0.5f;

    static float fadeInTime = defaultFadeInTime;
    static bool fadeInPending = false;

    // One per scene: runs the fade-in that the previous scene asked for.
    void Start()
    {
        if (fadeInPending && ScreenFade.instance)
        {
            ScreenFade.instance.FadeIn(fadeInTime);
        }
        fadeInPending = false;
        fadeInTime = defaultFadeInTime;
    }

    /// <summary>
    /// fadeIn: the new scene fades in from the screen fader's colour (over the time set with SetFadeInTime).
    /// </summary>
    public static void LoadScene(string scene, bool fadeIn)
    {
        Debug.Log("Load scene: " + scene + " fadeIn: " + fadeIn);
        fadeInPending = fadeIn;
        SceneManager.LoadScene(scene);
    }

    public static void SetFadeInTime(float t)
    {
        fadeInTime = t;
    }

    public static void ReturnToTitle()
    {
        Debug.Log("Return to title");
        if (UIMenuPauseController.instance)
        {
            UIMenuPauseController.instance.UnPause();
        }
        LoadScene(titleScene, true);
    }
}
