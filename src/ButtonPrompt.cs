/*
 * Shows a pop-up prompt that follows a world point, with localized text and a background sized to
 * fit it. Update calls Init, which runs only once to collect child images and texts and start the
 * prompt collapsed at zero scale. SetPrompt loads the text through DialogueManager and
 * ControllerIcons, then re-measures the box for a short time. SetVisible starts a scale tween that
 * updateVisible advances each frame. That runs from Update in world-space mode or from LateUpdate
 * in screen-space mode, and camera rotation hides the prompt until it stops.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using InControl;
using TMPro;

public class ButtonPrompt : MonoBehaviour
{

    public Transform worldAnchor;
    public string buttonId = "Action";
    public string prompt;

    /// <summary>
    /// Multiplies every scale written to the transform; in screen-space mode LateUpdate sets it to
    /// Screen.height / 600, so 1080 pixels gives 1.8.
    /// </summary>
    float scaleModifier = 1;
    /// <summary>
    /// Seconds the appear and hide tweens take, since updateVisible adds deltaTime / appearTime to
    /// visibleTween.
    /// </summary>
    float appearTime = 0.1f;
    public AnimationCurve tweenCurve;
    public AnimationCurve tweenCurveX;
    public TMP_Text textPrompt;
    TMP_Text[] tmpTexts;
	Vector3 screenPos;
	Image buttonImage;
    Vector3 scale;
    public RectTransform bgTrans;
    RectTransform textTrans;
    Image[] imgs;
    GameObject contents;
    bool didInit = false;
    /// <summary>
    /// True while the camera rotates; it forces the hide branch in updateVisible without changing
    /// isVisible.
    /// </summary>
    bool tempHide = false;

    GameObject canvas;
    private void Start()
    {
	
	}

    /// <summary>
    /// Every step here runs only on the first call, because didInit is set at once. Update calls it
    /// each frame, so the prompt is ready even if nothing else called it.
    /// </summary>
    public void Init()
    {
        if(!didInit)
        {
            didInit = true;
            imgs = GetComponentsInChildren<Image>();
			buttonImage = GetComponent<Image>();
            tmpTexts = GetComponentsInChildren<TMP_Text>();
            // The first child is the object showVisuals turns on and off as a whole.
            contents = transform.GetChild(0).gameObject;
            // isVisible starts false, so this call changes nothing and plays no sound.
            SetVisible(false);

            scale = Vector3.zero;
            scale.z = 1;

            transform.localScale = (scale) * scaleModifier;
            transform.localRotation = Quaternion.identity;
            showVisuals(false);

        }
    }

    DialogueManager.Language currentLanguage;
    InputDeviceStyle deviceType;
    string[] dialogueLines;

    bool done = false;

    public void SetCanvas(GameObject cRef)
    {
        canvas = cRef;
    }

    /// <summary>
    /// Destroys the canvas object handed over through SetCanvas along with the prompt.
    /// </summary>
    private void OnDestroy()
    {
        if (canvas)
            GameObject.Destroy(canvas);
    }

    /// <summary>
    /// Only rebuilds the text when a text field, a non-empty prompt key and a DialogueManager
    /// instance all exist. It records the language so checkLanguageChanged can spot a switch later.
    /// doResize runs whether or not the text was rebuilt.
    /// </summary>
    void check()
    {
        if (textPrompt != null && prompt != "" && DialogueManager.instance != null)
        {

            currentLanguage = DialogueManager.GetCurrentLanguage();
            textPrompt.font = DialogueManager.GetCurrentFont();
            deviceType = Buttons.GetDeviceType();


            // Clears the text first because the localized lines are appended to it one by one.
            textPrompt.text = "";
            // this is a default array so don't destroy it.
            dialogueLines = DialogueManager.GetLines(prompt);
            if (dialogueLines != null)
            {
                for (int i = 0; i < dialogueLines.Length; i++)
                {
                    textPrompt.text += dialogueLines[i]; 
                }
                // Re-sets the joined text through ControllerIcons so any icon markup becomes
                // sprites from the current sprite asset.
                UpdateText(textPrompt.text);
            }
            done = true;
        }

        doResize();

    }

    public void UpdateText(string str)
    {
        if(textPrompt)
        {
            textPrompt.spriteAsset = ControllerIcons.GetSpriteAsset();
            textPrompt.text = ControllerIcons.ParseString(str);
        }
    }

    /// <summary>
    /// Runs every frame and only calls check again when the language differs from the one recorded
    /// at the last rebuild.
    /// </summary>
    void checkLanguageChanged()
    {
        if( DialogueManager.instance != null && currentLanguage != DialogueManager.GetCurrentLanguage())
        {
            check();
        }
    }

    /// <summary>
    /// Sizes the box from the mesh bounds width times 3.5, so a width of 10 becomes 35 and setSize
    /// gives 35 / 0.3 + 100, about 216.7.
    /// </summary>
    void updateBoxSize()
    {
        textTrans = textPrompt.GetComponent<RectTransform>();
        textPrompt.ForceMeshUpdate();

        setSize(textPrompt.mesh.bounds.size.x * 3.5f);
    }
    /// <summary>
    /// Seconds left during which doResize runs again each frame; SetPrompt sets it to 0.1.
    /// </summary>
    float resize = 0;

	// Update is called once per frame
	void Update () 
	{
        Init();
        checkLanguageChanged();

        if (CameraRotationControl.instance)
        {
            if (CameraRotationControl.instance.IsRotating())
            {
                if (!tempHide)
                {
                    tempHide = true;
                }
            }
            else
            {
                if (tempHide)
                {
                    tempHide = false;
                    // Restarts the appear tween once rotation ends, but only for a prompt that was
                    // meant to be showing.
                    if (isVisible)
                        startAppear();
                }
            }
        }

        if (UI_Canvas.worldSpace)
        {
            if (resize > 0)
            {
                resize -= Time.deltaTime;
                doResize();
            }
            
            // In world-space mode the prompt sits directly at the anchor; without an anchor it
            // stays at the last stored position.
            if (worldAnchor)
            {
                screenPos = worldAnchor.position;
            }
            transform.position = screenPos;

            updateVisible();
            if (reTriggerTimer > 0)
            {
                reTriggerTimer -= Time.deltaTime;
            }
        }
	}

    private void LateUpdate()
    {
        if (!UI_Canvas.worldSpace)
        {
            scaleModifier = Screen.height / 600f;
            // Projects the anchor to screen pixels only while the contents are active, so a hidden
            // prompt keeps its last position.
            if (worldAnchor && contents.activeSelf)
            {
                screenPos = PlayerGlobal.GetCamera().WorldToScreenPoint(worldAnchor.position);
                transform.position = screenPos;
            }
            if (resize > 0)
            {
                resize -= Time.deltaTime;
                doResize();
            }
            updateVisible();
            if (reTriggerTimer > 0)
            {
                reTriggerTimer -= Time.deltaTime;
            }
        }
    }


    public void SetPrompt(string p)
    {
        this.prompt = p;
   
        if (textPrompt)
        {
            textPrompt.font = DialogueManager.GetCurrentFont();
        }


        // Makes doResize run each frame for the next 0.1 seconds, besides the call made inside
        // check.
        resize = 0.1f;
        check();
    }

    public bool IsResizing()
    {
        return resize > 0;
    }

    /// <summary>
    /// Measures the rendered text width and sizes the background from it, then hides the prompt and
    /// collapses it to zero scale. A caller has to call SetVisible(true) again after a resize to
    /// show it.
    /// </summary>
    void doResize()
    {
        textTrans = textPrompt.GetComponent<RectTransform>();
        textPrompt.ForceMeshUpdate(true, false);
        Vector2 v = textPrompt.GetRenderedValues();

        setSize(v.x);


       // If the prompt was visible this plays the sound and starts the hide, which also blocks the
       // next change for 0.2 seconds.
       SetVisible(false);

        scale = Vector3.zero;
        scale.z = 1;
        transform.localScale = (scale) * scaleModifier;
        transform.localRotation = Quaternion.identity;

    }

    Vector3 delta;

    void setSize(float size)
    {
        delta = bgTrans.sizeDelta;
        // Width is the measured size / 0.3 plus 100 units of padding, so a 60-unit text gives a
        // 300-unit box; only x changes.
        delta.x = size / 0.3f + 100;
        bgTrans.sizeDelta = delta;

    }

    bool isVisible = false;

    /// <summary>
    /// A change in state is dropped while reTriggerTimer is above zero, so a quick hide then show
    /// within 0.2 seconds keeps it hidden. The sound plays on both appear and hide.
    /// </summary>
    public void SetVisible(bool vis)
    {
        if (vis != isVisible)
        {
            if (reTriggerTimer > 0)
                return;
            SoundEngine.Event("PromptAppear", gameObject);

            isVisible = vis;
            if (isVisible)
                startAppear();
            else
                startHide();
        }
    }

    float visibleTween = 0;
    /// <summary>
    /// Cooldown in seconds set by startHide and ForceHide, and counted down in Update or
    /// LateUpdate.
    /// </summary>
    float reTriggerTimer = 0;

    /// <summary>
    /// visibleTween goes from 0 to 1 over appearTime. When shown, x and y follow their separate
    /// curves. Otherwise both shrink as 1 - visibleTween, and the visuals are switched off once the
    /// tween is done.
    /// </summary>
    void updateVisible()
    {
        if (visibleTween < 1)
        {
            visibleTween += Time.deltaTime / appearTime;
        }
        if (isVisible && !tempHide)
        {
            scale.x = tweenCurveX.Evaluate(visibleTween);
            scale.y = tweenCurve.Evaluate(visibleTween);
            scale.z = 1;
        }
        else
        {
            if(visibleTween >= 1)
            {
                showVisuals(false);
            }
            scale.x = scale.y = 1 - visibleTween;
        }

        transform.localScale = (scale) * scaleModifier;
    }

    /// <summary>
    /// While the camera rotates this does nothing, and the Update branch calls it again when
    /// rotation ends.
    /// </summary>
    void startAppear()
    {
        if(!tempHide)
        {
            visibleTween = 0;
            showVisuals(true);
        }
    }

    void startHide()
    {

        visibleTween = 0;
        reTriggerTimer = 0.2f;
    }

    /// <summary>
    /// Hides at once with no tween or sound: the tween is set to finished and the scale to zero, so
    /// the next updateVisible turns off the visuals. It also starts the 0.2 second cooldown.
    /// </summary>
    public void ForceHide()
    {
        visibleTween = 1;
        scale = Vector3.zero;
        isVisible = false;
        reTriggerTimer = 0.2f;

    }

    /// <summary>
    /// Does nothing to the images and texts before Init has filled imgs; the text array is gathered
    /// in the same Init step.
    /// </summary>
    void showVisuals(bool value)
    {
        if(contents)
            contents.SetActive(value);
        if (imgs != null)
        {
            for (int i = 0; i < imgs.Length; i++)
                imgs[i].enabled = value;
            for (int i = 0; i < tmpTexts.Length; i++)
                tmpTexts[i].enabled = value;

        }
    }

}
