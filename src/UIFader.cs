using UnityEngine;
using UnityEngine.UI;

public class UIFader : MonoBehaviour
{
    public static UIFader instance;

    public Color fadeColor = Color.black;
    public Image underUI;

    Image img;
    float timer = 0;
    float maxTime = 0;
    AnimationCurve useCurve;

    void Awake()
    {
        instance = this;
        img = GetComponent<Image>();
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    // Unscaled: the menus fade out while the game is paused.
    void Update()
    {
        if (timer > 0)
        {
            timer -= Time.unscaledDeltaTime;

            float percent = 1 - Mathf.Max(timer, 0) / maxTime;
            float p = useCurve == null ? percent : useCurve.Evaluate(percent);

            Color col = fadeColor;
            col.a = col.a * p;

            if (img)
                img.color = col;
            if (underUI)
                underUI.color = col;
        }
    }

    /// <summary>
    /// Fades to fadeColor over t seconds, over the UI or under it; the fader stays covering afterwards.
    /// </summary>
    public void FadeOut(float t, bool overUi, AnimationCurve c)
    {
        Debug.Log("UI Fade Out: " + t);
        useCurve = c;

        maxTime = t;
        timer = t;

        if (overUi)
            img.enabled = true;
        else
            underUI.enabled = true;
    }

    public bool IsFading()
    {
        return timer > 0;
    }
}
