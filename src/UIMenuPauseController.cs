/*
 * Toggles pause on each fresh press of "Pause": pausing saves the time scale, sets it to zero and
 * opens the pause menu, and UnPause restores the saved scale and closes the menu. SetCanPause
 * blocks only new pauses, so a pause already open can still be left.
 */
using UnityEngine;

public class UIMenuPauseController : MonoBehaviour
{
    public static UIMenuPauseController instance;

    public GameObject pauseMenu;

    private bool canPause = true;
    private bool paused;
    private bool pauseHeld;
    private float timeScaleBeforePause = 1f;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    void Update()
    {
        // Edge of the held state, as Update also runs in the paused frames where Buttons refreshes later.
        bool held = Buttons.Held("Pause");
        if (held && !pauseHeld)
        {
            if (paused)
                UnPause();
            else if (canPause)
                pause();
        }
        pauseHeld = held;
    }

    private void pause()
    {
        Debug.Log("PAUSE");
        paused = true;
        // Saved so that unpausing restores a slowed time scale rather than 1.
        timeScaleBeforePause = Time.timeScale;
        Time.timeScale = 0;

        if (pauseMenu)
            pauseMenu.SetActive(true);

        SoundEngine.Event("MenuOpen", gameObject);
    }

    public void UnPause()
    {
        // Without this, a call while running would reset the time scale to the stale saved value
        // and play the close sound.
        if (!paused)
            return;

        Debug.Log("UNPAUSE");
        paused = false;
        Time.timeScale = timeScaleBeforePause;

        if (pauseMenu)
            pauseMenu.SetActive(false);

        SoundEngine.Event("MenuClose", gameObject);
    }

    public void SetCanPause(bool value)
    {
        canPause = value;
    }
}
