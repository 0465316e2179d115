/*
 * Drives a full-screen colour fade on this object's Image, with a second Image, underUI, that can
 * be shown instead and is always tinted alongside it. FadeIn and FadeOut set a countdown, a
 * direction and an optional curve, and Update turns the remaining time into the alpha of both
 * images each frame. A static stored colour lets a newly loaded scene's fader start already
 * covered. A static lock blocks FadeOut and SetColor until UnLockFade runs or a fade-in completes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScreenFade : MonoBehaviour
{

    public static ScreenFade instance;
    /// <summary>
    /// Being static, this value outlives scene loads. Its alpha decides whether Awake and Start
    /// adopt it as the fade colour.
    /// </summary>
    public static Color storedFadeColor = new Color();

    public Color fadeColor;
    public bool additive;
    public Image underUI;

    Image img;
    /// <summary>
    /// Seconds left in the current fade. A value above zero means a fade is running.
    /// </summary>
    float timer = 0;
    float percent = 0;
    float maxTime = 0;
    bool fadeIn = false;
    AnimationCurve useCurve;

    public bool isInitialised = true;
    /// <summary>
    /// Holds the countdown for a number of Updates after Start. It is set to 2 there.
    /// </summary>
    int firstFrame = 0;
    static bool fadeLocked = false;
    public bool overrideFade = false;

	void Awake()
    {               
        instance = this;

        // Otherwise the fade is broken/delayed when transitioning between scenes
        if (storedFadeColor.a > 0)
        {
            fadeColor = storedFadeColor;
            img = GetComponent<Image>();
            if (img)
            {                
                img.color = fadeColor;
            }
        }
    
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

	// Use this for initialization
	void Start () {

        // Otherwise the fade is broken/delayed when transitioning between scenes
        if (storedFadeColor.a > 0)
        {
            fadeColor = storedFadeColor;
        }
        img = GetComponent<Image>();
        if (isInitialised)
        {
            // Uncovers the screen over half a second.
            FadeIn(0.5f);
        }
        
        Debug.Log("Start() Fader :  " + fadeColor);

        firstFrame = 2;
        // Keeps the fader alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    void clearStoredColor()
    {
        storedFadeColor = Color.black;
        storedFadeColor.a = 0f; 
    }

    // Options Menu Reset Save
    public void ClearStoredFadeColor()
    {
        clearStoredColor();
    }
    // Update is called once per frame
    void Update () {
		if(timer > 0)
        {
            // While firstFrame is above zero, the timer is not reduced, so the fade holds at its
            // starting alpha.
            if(firstFrame > 0)
            {
                firstFrame -= 1;
            }
            else
            {
                timer -= Time.deltaTime;
            }
            

            // Fade-in runs percent from 1 down to 0, which clears the screen, while fade-out runs
            // 1 - percent from 0 up to 1. For example, FadeIn(0.5) gives timer 0.54, and 0.54/0.5
            // = 1.08 is clamped to 1.
            percent = timer / maxTime;

            if(!fadeIn)
            {
                percent = 1 - percent;
            }

            if(percent > 1)
            {
                percent = 1;
            }

            Color col = fadeColor;

            // Should percent be affected by curve?
            float p = useCurve == null ? percent : useCurve.Evaluate(percent);

            // Scales the fade colour's own alpha, so a half-transparent colour never gets more
            // opaque than itself.
            col.a = col.a * p;

            img.color = underUI.color = col;

            // Disable our fade when complete
            if(timer <= 0 && fadeIn)
            {
                img.enabled = false;
                underUI.enabled = false;                
                UnLockFade();
                clearStoredColor();
            }

        }
	}

    public void FadeOut(float t = 1, bool overUi = true, AnimationCurve c = null)
    {
        // Unlike FadeIn, this returns without doing anything while the lock is held.
        if (fadeLocked) return;

        Debug.Log("Fade Out: "+t);
        useCurve = c;

        fadeIn = false;
        maxTime = t;
        timer = t;

        // Only the chosen image is enabled. Update still writes the colour to both images.
        if(overUi)
        {
            if (img == null)
            {
                img = GetComponent<Image>();
            }
            img.enabled = true;
        }
        else
        {
            underUI.enabled = true;
        }        
    }

    void FadeOutBlack(float t =1)
    {        
        SetColor( Color.black);
        FadeOut(t);
    }


    public void FadeIn(float t=1, bool overUi = true, AnimationCurve c = null)
    {
        Debug.Log("Fade In: " + t + " Color: "+fadeColor);
        useCurve = c;

        // Non-positive durations become 0.1 so that the division in Update has a nonzero divisor.
        if(t <= 0)
        {
            t = 0.1f;
        }

        fadeIn = true;
        maxTime = t;
        // The extra 0.04 seconds keeps the first computed percent above 1, so it is clamped to a
        // fully covered start.
        timer = t + 0.04f;

        if (overUi)
        {
            if (img == null)
            {
                img = GetComponent<Image>();
            }
            img.enabled = true;
        }
        else
        {
            underUI.enabled = true;
        }
    }

    public void LockFade()
    {
        fadeLocked = true;
    }

    public void UnLockFade()
    {
        fadeLocked = false;
    }

    public void SetColor(Color c, bool a = false)
    {
        if (fadeLocked)
        {
            Debug.Log("Fade Locked");
            return;
        }
        fadeColor = c;
        additive = a;
    }

    public bool IsFaderVisible()
    {
       if(img == null)
        {
            return false;
        }
        // An enabled image at zero alpha does not count as visible here.
        return img.enabled && img.color.a > 0;
    }
    public bool IsFading()
    {
        return timer > 0;
    }
    public bool IsFadingOut()
    {
        return timer > 0 && !fadeIn;
    }
    public bool IsFadingIn()
    {
        return timer > 0 && fadeIn;
    }
    public bool IsFaded()
    {
        return img.enabled;
    }
    public bool IsFadeLocked()
    {
        return fadeLocked;
    }

    public void SetOverrideFade(bool value)
    {
        Debug.Log("Fade override: " + value);
        overrideFade = value;
    }
}
