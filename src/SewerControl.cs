/*
 * Drives a sewer grate the player can go in and come out of. Entering spins the grate, makes its
 * box collider a trigger, shows the renderers under sewerRoot and grows a pulsing radius around
 * the player in their materials. A static list of all instances lets entering or exiting one sewer
 * notify every registered one. Exiting spins the grate with a second angle, pauses input and
 * glides the player up to the grate. Input and the solid collider come back when that glide ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class SewerControl : ButtonTarget 
{
    MeshRenderer[] mRend;

    public string spanId;
    public Transform grate;
    public float maxVisualRadius = 9;
    /// <summary>
    /// Current effect radius sent to the materials; it grows toward maxVisualRadius while inside
    /// and shrinks after.
    /// </summary>
    float radius = 0;
    bool inside = false;

    /// <summary>
    /// Phase of the pulse added on top of radius, advanced by pulseSpeed per second.
    /// </summary>
    float sine = 0;
    public float pulseSpeed;
    public float pulseStrength;
    /// <summary>
    /// Both tweens start at 1, meaning idle; setting one to 0 starts a spin in Update.
    /// </summary>
    float rotateTween = 1;
    public bool moveCamera = false;
    public Vector3 cameraRotation;
    public GameObject sewerRoot;

    public AnimationCurve spin;
    public AnimationCurve playerExit;
    const float spinTime = 1.5f;
    float exitRotateTween = 1;
    const float exitSpinTime = 0.5f;
    public float rotateMax = 360;
    public float exitRotateMax;
    Vector3 startExitPos;

    /// <summary>
    /// Seconds to wait after entering before the radius starts to grow.
    /// </summary>
    float delay = 0;

    BoxCollider enterCollider;
    bool hasBeenSpan = false;

	void Start () 
    {
        mRend = sewerRoot.GetComponentsInChildren<MeshRenderer>();
        enterCollider = GetComponent<BoxCollider>();
        // set off
        for(int i = 0; i < mRend.Length; i++)
        {
            mRend[i].enabled = false;
        }
        // A saved key for spanId marks this sewer as already used when the level loads.
        if(GameSave.GetSaveData().IsKeyUnlocked(spanId))
        {
            setHasBeenSpan();
        }
    }

    /// <summary>
    /// Writes the key to the save data only the first time per instance.
    /// </summary>
    void setHasBeenSpan()
    {
        if(!hasBeenSpan)
        {
            hasBeenSpan = true;
            GameSave.GetSaveData().SetKeyState(spanId, true, false);

        }
    }


    /// <summary>
    /// Shared by all instances: Awake adds each one and OnDestroy removes it, clearing the current
    /// sewer if it was this one.
    /// </summary>
    static List<SewerControl> sewerList = new List<SewerControl>();
    static SewerControl currentSewerControl = null;

    void Awake()
    {
        SewerControl.sewerList.Add(this);
    }

    private void OnDestroy()
    {
        SewerControl.sewerList.Remove(this);
        if(SewerControl.currentSewerControl == this)
        {
            SewerControl.currentSewerControl = null;
        }
    }

    /// <summary>
    /// Calls enterElsewhere on every registered sewer, this one included, so all of them start
    /// updating the radius effect.
    /// </summary>
    static void DidEnterSewer(SewerControl sc)
    {
        currentSewerControl = sc;
        for (int i = 0; i < sewerList.Count; i++)
            sewerList[i].enterElsewhere();
    }

    static void DidExitSewer(SewerControl sc)
    {
        currentSewerControl = sc;
        for (int i = 0; i < sewerList.Count; i++)
        {
            sewerList[i].exitElsewhere();
        }
    }

    /// <summary>
    /// Skips the sewer just exited. Every other one stops any spin in progress, makes its collider
    /// solid again and stops the effect.
    /// </summary>
    void exitElsewhere()
    {
        if(this != SewerControl.currentSewerControl)
        {
            rotateTween = exitRotateTween = 1;
            enterCollider.isTrigger = false;
            inside = false;

        }
    }

    void enterElsewhere()
    {
        inside = true;
    }

	void Update () 
    {
        if(inside)
        {
            if(currentSewerControl)
            {
                if (delay <= 0)
                {
                    sine += Time.deltaTime * pulseSpeed;
                    if(radius < maxVisualRadius)
                    {
                        // Lerp with factor deltaTime * 3 closes a fixed share of the gap each
                        // frame, so the radius eases toward the maximum.
                        radius = Mathf.Lerp(radius, maxVisualRadius, Time.deltaTime * 3);
                    }
                }
                else
                {
                    delay -= Time.deltaTime;
                }

                for (int i = 0; i < mRend.Length; i++)
                {
                    // Renderer.material gives each renderer its own material instance, so these
                    // values do not change the shared asset.
                    mRend[i].material.SetVector("_SourcePoint", PlayerGlobal.instance.transform.position);
                    mRend[i].material.SetFloat("_Radius", radius + Mathf.Sin(sine) * pulseStrength);
                }
            }
        }
        else if (radius > 0)
        {
            // Lerps toward -0.5 rather than 0 so the radius goes below zero in finite time and
            // this branch stops.
            radius= Mathf.Lerp(radius, -0.5f, Time.deltaTime);
            for (int i = 0; i < mRend.Length; i++)
            {
                mRend[i].material.SetFloat("_Radius", radius);
            }
            
        }

        if(rotateTween < 1)
        {
            // Runs over spinTime, 1.5 seconds, turning the grate by spin(t) times rotateMax
            // degrees about x.
            rotateTween += Time.deltaTime / spinTime;
            grate.localRotation = Quaternion.Euler(spin.Evaluate(rotateTween) * rotateMax, 0, 0);
        }

        if (exitRotateTween < 1)
        {
            exitRotateTween += Time.deltaTime / exitSpinTime;
            grate.localRotation = Quaternion.Euler(spin.Evaluate(exitRotateTween) * exitRotateMax, 0, 0);
            // On the frame the exit spin ends, the collider is solid again and player input,
            // paused by ExitSewer, comes back.
            if(exitRotateTween >= 1)
            {
                enterCollider.isTrigger = false;
                PlayerGlobal.instance.UnPauseInput();

            }
            Debug.Log("Sewer: " + startExitPos + " " + transform.position + " tween: " + playerExit.Evaluate(exitRotateTween));
            // Moves the player from where they stood at exit to 0.1 units above this object,
            // following the playerExit curve over the 0.5 second exit spin.
            PlayerGlobal.instance.SetPosition(Vector3.Lerp(startExitPos, transform.position + Vector3.up * 0.1f, playerExit.Evaluate(exitRotateTween)),true,false);
        }

	}

    // main control interface
    public void EnterSewer()
    {
        Debug.Log("ENTER SEWER");
        SoundEngine.Event("SewerGrateEnter", gameObject);
        // Starts the 1.5 second entry spin; the trigger collider lets the player pass through the
        // grate.
        rotateTween = 0;
        enterCollider.isTrigger = true;

        inside = true;
        for (int i = 0; i < mRend.Length; i++)
        {
            mRend[i].enabled = true;
        }
        if (moveCamera)
        {
            CameraRotationControl.instance.RotateTo(cameraRotation, 2);
        }
        // The radius stays still for 0.1 seconds after entering, while the pulse phase does not
        // advance.
        delay = 0.1f;
        setHasBeenSpan();
        SewerControl.DidEnterSewer(this);
        JeffersonBackpack.Sewer();

    }

    /// <summary>
    /// Records the player's start point for the glide in Update, hides the renderers and notifies
    /// all other sewers. Input stays paused until exitRotateTween reaches 1.
    /// </summary>
    public void ExitSewer()
    {
        exitRotateTween = 0;
        startExitPos = PlayerGlobal.instance.transform.position;
        SoundEngine.Event("SewerGrateExit", gameObject);
        
        for (int i = 0; i < mRend.Length; i++)
        {
            mRend[i].enabled = false;
        }
        if (moveCamera)
        {
            CameraRotationControl.instance.Reset(1);
        }
        SewerControl.DidExitSewer(this);
        PlayerGlobal.instance.PauseInput();
    }

    /// <summary>
    /// A button trigger calls Reset and then runs the exit sequence.
    /// </summary>
    public override void Trigger()
    {
        base.Trigger();
        Reset();
        ExitSewer();
    }


}
