using UnityEngine;

public class TitleScreen : MonoBehaviour
{
    public static TitleScreen instance;

    public GameObject optionsMenu;

    private bool focus = true;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    // The options menu opens or closes in the first Update after the focus changed, once its own input handling is done.
    void Update()
    {
        if (optionsMenu && optionsMenu.activeSelf == focus)
            optionsMenu.SetActive(!focus);
    }

    /// <summary>
    /// true: the options menu closes; false: it opens over the title screen.
    /// </summary>
    public void GainFocus(bool value)
    {
        Debug.Log("Title screen focus: " + value);
        focus = value;
    }
}
