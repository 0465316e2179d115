using UnityEngine;

/// <summary>
/// The player: the one place other scripts reach it through. Holds the input pauses and hands
/// health, movement, animation and weapon calls on to the components on the player object.
/// </summary>
public class PlayerGlobal : MonoBehaviour
{
    public static PlayerGlobal instance;

    public GameObject playerVisuals;        // the model; defaults to this object
    public Animator animator;               // the player's animator; found in the visuals if unset

    private Rigidbody body;
    private DamageablePlayer damageable;
    private WeaponControl weaponControl;

    private bool inputPaused;
    // The talk and cutscene pauses last only while their callers renew them each frame.
    private int talkPauseFrames;
    private int cutscenePauseFrames;
    private float coyoteTime;

    void Awake()
    {
        instance = this;
        if (playerVisuals == null)
        {
            playerVisuals = gameObject;
        }
        if (animator == null)
        {
            animator = playerVisuals.GetComponentInChildren<Animator>();
        }
    }

    void Start()
    {
        body = GetComponent<Rigidbody>();
        damageable = GetComponent<DamageablePlayer>();
        weaponControl = GetComponent<WeaponControl>();
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Update()
    {
        if (talkPauseFrames > 0)
        {
            talkPauseFrames--;
        }
        if (cutscenePauseFrames > 0)
        {
            cutscenePauseFrames--;
        }
    }

    void FixedUpdate()
    {
        // Coyote time: a short grace in which the player does not fall.
        if (coyoteTime > 0)
        {
            coyoteTime -= Time.fixedDeltaTime;
            if (body && body.velocity.y < 0)
            {
                Vector3 v = body.velocity;
                v.y = 0;
                body.velocity = v;
            }
        }
    }

    public static Camera GetCamera()
    {
        return Camera.main;
    }

    // INPUT PAUSES
    public void PauseInput()
    {
        inputPaused = true;
    }

    public void UnPauseInput()
    {
        inputPaused = false;
    }

    public void PauseInput_Talk()
    {
        talkPauseFrames = 2;
    }

    public void PauseInput_Cutscene()
    {
        cutscenePauseFrames = 2;
    }

    public bool InputPaused()
    {
        return inputPaused;
    }

    public bool IsInputPausedTalk()
    {
        return talkPauseFrames > 0;
    }

    public bool IsInputPausedCutscene()
    {
        return cutscenePauseFrames > 0;
    }

    public bool IsAnyInputPaused()
    {
        return InputPaused() || IsInputPausedTalk() || IsInputPausedCutscene();
    }

    /// <summary>
    /// The move input relative to the camera (the player control the weapons read).
    /// </summary>
    public Vector3 GetInputVector()
    {
        return Buttons.LocalAxis3();
    }

    // HEALTH
    public float GetHealth()
    {
        return damageable ? damageable.GetHealth() : 0f;
    }

    public void SetInvul(float time)
    {
        if (damageable)
        {
            damageable.SetInvul(time);
        }
    }

    // MOVEMENT
    public void SetVelocity(Vector3 v)
    {
        if (body)
        {
            body.velocity = v;
        }
    }

    /// <summary>
    /// Pins the player at p: the next physics step starts from there with no motion carried over.
    /// </summary>
    public void ForceInterpolationPos(Vector3 p)
    {
        transform.position = p;
        SetVelocity(Vector3.zero);
    }

    public void SetPosition(Vector3 p, bool forceInterpolation, bool keepVelocity)
    {
        Vector3 v = body ? body.velocity : Vector3.zero;
        transform.position = p;
        if (forceInterpolation)
        {
            ForceInterpolationPos(p);
            if (keepVelocity)
            {
                SetVelocity(v);
            }
        }
    }

    public void SetForward(Vector3 forward)
    {
        forward.y = 0;
        if (forward.magnitude > 0.001f)
        {
            transform.LookAt(transform.position + forward);
        }
    }

    public void SetCoyoteTime(float t)
    {
        coyoteTime = t;
    }

    // WEAPONS
    public void DashSlash(Vector3 dir)
    {
        SetForward(dir);
        if (weaponControl)
        {
            weaponControl.DashSlash();
        }
    }

    public bool IsDoingHeavyAttack()
    {
        return weaponControl && weaponControl.IsDoingHeavyAttack();
    }

    public bool IsDoingRollingAttack()
    {
        return weaponControl && weaponControl.IsDoingRollingAttack();
    }

    public void HeavyEnchantEffect(Vector3 p, float d, float r)
    {
        if (weaponControl)
        {
            weaponControl.HeavyEnchantEffect(p, d, r);
        }
    }

    // VISUALS
    public void PlayAnim(string name)
    {
        animator.Play(name, -1, 0);
    }

    public void PlayAnimTrigger(string name)
    {
        animator.SetTrigger(name);
    }

    public void ShowMesh(bool value)
    {
        Renderer[] renderers = playerVisuals.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = value;
        }
    }
}
