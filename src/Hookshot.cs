/*
 * Drives a grappling-hook arrow power. A charged release fires a HookshotArrow, which reports back
 * through Hit; Hit either starts pulling the player toward the hit point or sends the hook back.
 * FixedUpdate watches the flying hook's distance and recalls it past maxPullDistance, and during a
 * pull it grants short invulnerability and accepts a slash tap. LateUpdate moves the player or the
 * returning hook through one of three tweens (pull, slash pull, recall) and redraws the chain from
 * the left hand to the hook. endPull is the shared teardown that restores input, animation, the
 * chain and the aim state.
 */
using DarkTonic;
using UnityEngine;
using InControl;
using Cinemachine;

public class Hookshot : _ArrowPower
{
    /// <summary>
    /// Distance from this object at which a flying hook that has hit nothing is recalled; also the
    /// divisor for distancePercent.
    /// </summary>
    public float maxPullDistance;
    /// <summary>
    /// Seconds a pull over the full maxPullDistance takes; shorter pulls scale down through
    /// distancePercent.
    /// </summary>
    public float maxPullTime;

    HookshotArrow hookArrow;
    GameObject hookArrowObj;
    bool pullingPlayer = false;
    Vector3 pullTarget;
    Vector3 startHookshotPos;
    /// <summary>
    /// Pull progress counting up from 0; the player sits at Lerp(start, target, pullTween * 0.9),
    /// and the pull ends once it reaches 1.
    /// </summary>
    float pullTween = 0f;
    /// <summary>
    /// Hook distance over maxPullDistance, frozen once a pull or recall begins, so it sets the
    /// duration of both.
    /// </summary>
    float distancePercent = 0f;
    LineRenderer chain;
    IceController iceControl;

    public GameObject chainObject;
    MeshRenderer[] chainMesh;

    /// <summary>
    /// Transform of the damageable the hook latched onto; while set, the hook and the pull target
    /// follow it.
    /// </summary>
    Transform trackTransform;
    Vector3 anchorPos;

    bool isSlashing = false;
    /// <summary>
    /// Set during a pull so CanAim refuses until NotHoldingAim clears it.
    /// </summary>
    bool alreadyAimingFlag = false;

    Vector3 startPos;

    /// <summary>
    /// Fixed steps left before the base mesh is hidden again after showMeshAlways.
    /// </summary>
    private int showMeshTimer;
    /// <summary>
    /// Recall progress, running from 1 down to 0.
    /// </summary>
    float recallTween;
    bool willStopAim;
    float slashPullTween;
    bool slashPullingPlayer;


    protected override void Start()
    {
        base.Start();
        animationName = "Hookshot";
        chain = GetComponentInChildren<LineRenderer>();
        chain.material.SetColor("_Color", color);
		chain.material.SetColor("_EmissionColor", color);

        if(PlayerGlobal.instance) {
            iceControl = PlayerGlobal.instance.GetComponent<IceController>();
        }
        chainMesh = chainObject.GetComponentsInChildren<MeshRenderer>();

        base.hideMesh();
    }

    /// <summary>
    /// Horizontal offset of the hit point from the tracked transform, kept so the pull target moves
    /// with that object.
    /// </summary>
    Vector3 hookTrackOffset;

    protected override float getGlowAmount(float c)
    {
        // A zero or negative charge shows no glow rather than whatever the base curve gives.
        if (c <= 0) {
            return 0;
        }
        return base.getGlowAmount(c);
    }

    public override void Release(Vector3 overrideDirection)
    {
        if (charge > minChargeThreshHold)
        {
            chain.enabled = true;
            animator.SetBool("hookshot", true);
            // Captured before base.Release so this class keeps a handle to the arrow that gets
            // fired.
            hookArrow = arrowInstance as HookshotArrow;
            hookArrowObj = hookArrow.gameObject;
            base.Release(overrideDirection);
            if (hookArrow)
            {
                if (mesh)
                {
                    mesh.enabled = false;
                }
                // Input stays paused from launch until endPull or the end of a slash pull unpauses
                // it.
                PlayerGlobal.instance.PauseInput();
                // Lets the arrow report its impact back through Hit.
                hookArrow.SetMaster(this);
                startHookshotPos = PlayerGlobal.instance.transform.position;
            }
        }
    }

    protected override void heldChargeAnimation()
    {
        animator.Play("Arrow", -1, 0);
    }

    protected override void heldStartAnimation()
    {
        // While already aiming, the base start animation is skipped so it does not restart.
        if (!isAiming)
        {
            base.heldStartAnimation();
        }
    }

    /// <summary>
    /// Left empty so base-class visibility calls do nothing; visibility goes through base.hideMesh
    /// and showMeshAlways instead.
    /// </summary>
    protected override void hideMesh() 
    {
    }

    protected override void showMesh()
    {
    }

    private void FixedUpdate()
    {

        if (hookArrow)
        {
            startPos = hookArrow.startPos;

            float d = Vector3.Distance(hookArrow.transform.position, transform.position);

            if (!pullingPlayer && recallTween <= 0)
            {
                distancePercent = d / maxPullDistance;
            }

            // A hook that flies past its range without latching comes back.
            if (d >= maxPullDistance && !pullingPlayer)
            {
                recallHook();
            }


            if (pullingPlayer) {

                if (iceControl) {
                    iceControl.SetIsHookShotting();
                }

                // Renewed every fixed step, so invulnerability lapses about 0.1 seconds after the
                // pull stops.
                PlayerGlobal.instance.SetInvul(0.1f);

                // isSlashing limits this to one dash slash per pull.
                if (PullingSlashWindowActive() && (Buttons.Tapped("Attack") || Buttons.Tapped("MouseSlash")) && !isSlashing)
                {
                    isSlashing = true;
                    PlayerGlobal.instance.DashSlash(direction);
                }
            }
        }
        else if (showMeshTimer > 0)
        {
            // Counts down only while no hook is out; two steps after the last showMeshAlways call,
            // the mesh hides.
            showMeshTimer--;
            if (showMeshTimer <= 0)
            {
                base.hideMesh();
            }
        }

    }

    public override void NotHoldingAim()
    {
        alreadyAimingFlag = false;
    }

    public override bool CanAim()
    {
        return !alreadyAimingFlag;
    }

    protected override void showMeshAlways() {
        // Restarting the two-step timer keeps the mesh visible only while this keeps being called.
        base.showMesh();
        showMeshTimer = 2;
    }


    private void LateUpdate()
    {

        if (hookArrow != null&& !pullingPlayer)
        {
            // While the hook flies before latching, the hookshot animation is held on its last
            // frame.
            animator.SetBool("stop_arrow", false);
            Debug.Log("Anim");
            animator.Play(animationName, -1, 1);
            animator.speed = 1;
        }


        if (pullingPlayer)
        {
            alreadyAimingFlag = true;
            // Keeps the pull target on a moving latched object; y stays as set in Hit.
            if (trackTransform != null)
            {
				pullTarget.x = anchorPos.x + hookTrackOffset.x;
				pullTarget.z = anchorPos.z + hookTrackOffset.z;
            }

            if (!isSlashing)
            {
                animator.Play("Hookshot_fly", -1, 0);
                animator.speed = 0;
            }
			

            // Example: maxPullTime 1 and distancePercent 0.5 add deltaTime * 2 each frame, so the
            // pull lasts 0.5 seconds.
            pullTween += Time.deltaTime / (maxPullTime * distancePercent);

            PlayerGlobal.instance.PauseInput();
            // The 0.9 factor stops the player short of pullTarget. For a hook 10 units away on a
            // straight line, the target is pulled back to 9 in Hit, and the player ends near 8.1.
            PlayerGlobal.instance.transform.position = Vector3.Lerp(startHookshotPos, pullTarget, pullTween * 0.9f);

            // Resets interpolation to the new position so the forced move is not smoothed.
            PlayerGlobal.instance.ForceInterpolationPos(PlayerGlobal.instance.transform.position);

            if (pullTween >= 1f)
            {
                endPull();
            }
            else if (pullTween > 0.7f && isSlashing) {
                endPull();
                PlayerGlobal.instance.SetCoyoteTime(0.25f);
                endPullForSlash(pullTween);
            }

            PlayerGlobal.instance.SetForward(-direction);

        }
        else if (slashPullingPlayer) {
            if (trackTransform != null)
            {
				pullTarget.x = anchorPos.x + hookTrackOffset.x;
				pullTarget.z = anchorPos.z + hookTrackOffset.z;
            }

            // Runs 1.5 times slower than the main pull, and input is paused again every frame
            // after endPull unpaused it.
            slashPullTween += Time.deltaTime / (maxPullTime * 1.5f * distancePercent);

            PlayerGlobal.instance.PauseInput();
            PlayerGlobal.instance.transform.position = Vector3.Lerp(startHookshotPos, pullTarget, slashPullTween * 0.9f);

            PlayerGlobal.instance.ForceInterpolationPos(PlayerGlobal.instance.transform.position);

            if (slashPullTween >= 1f) {
                PlayerGlobal.instance.UnPauseInput();
                slashPullingPlayer = false;
                slashPullTween = 0;
            }
        }
        else if (recallTween > 0f)
        {
            // Recall takes half the time a pull over the same distance would.
            recallTween -= Time.deltaTime / (maxPullTime * distancePercent * 0.5f);


            if (hookArrowObj)
            {
                // At recallTween 1 the hook is where recallHook found it; at 0 it is one unit
                // above the launch position.
                hookArrowObj.transform.position = Vector3.Lerp(startHookshotPos + Vector3.up, pullTarget, recallTween);
            }
            if (recallTween <= 0f)
            {
                Destroy(hookArrowObj);
                endPull();
            }
        }
        

        if (hookArrowObj == null)
        {
            chain.enabled = false;
        }
        else if (trackTransform)
        {
            anchorPos = trackTransform.position;
            // The hook sits 0.25 below the arrow's start height while riding the tracked object.
            anchorPos.y = startPos.y - 0.25f;
            hookArrowObj.transform.position = anchorPos;
        }


        if (chain.enabled)
        {
            updateChain(leftHandTransform.position, hookArrowObj.transform.position);
        }

        if (glowMaterial)
        {
            glowMaterial.SetFloat("_Glow", getGlowAmount(1));
            // Example: charge 0 gives a cutoff of 1, charge 0.15 gives 0.5, and charge 0.3 or more
            // gives 0 or below.
            glowMaterial.SetFloat("_Cutoff", 1 - charge / 0.3f);

            
        }
    }


    public override void HeldNotAiming()
    {
        base.HeldNotAiming();

        if (mesh)
        {
            mesh.enabled = false;
        }

        
    }

    public bool PullingSlashWindowActive()
    {
        // pullTween is only ever reset to 0 or increased, so this window stays open for the whole
        // pull.
        return pullTween >= 0f;
    }

    public override bool IsPullingPlayer()
    {
        // Any of a drawn chain, a running recall or a live hook counts as busy.
        return chain.enabled || recallTween > 0f || hookArrow != null;
    }

    void recallHook()
    {
		Debug.Log("HOOK: Recall: " + pullingPlayer.ToString());
        if (hookArrow)
        {
            hookArrow.Recall();
        }

        // Clearing hookArrow stops FixedUpdate's distance checks, and recallTween = 1 starts the
        // LateUpdate recall branch.
        hookArrow = null;
        if (!pullingPlayer)
        {
            SoundEngine.Event("HookShotReturn", gameObject);
        }

        // The recall starts from wherever the hook object currently is.
        pullTarget = hookArrowObj.transform.position;

        pullingPlayer = false;
        recallTween = 1f;
    }

    public override void StopAim()
    {
        willStopAim = true;
        hideMesh();
        base.StopAim();
    }

    void endPullForSlash(float tween){
        slashPullingPlayer = true;
        slashPullTween = tween;
    }

    void endPull()
    {
        Debug.Log("Hookshot - end pull");
        PlayerGlobal.instance.UnPauseInput();
        pullingPlayer = false;
        animator.SetTrigger("stop_arrow");
        animator.speed = 1;
        if (hookArrowObj)
        {
            Destroy(hookArrowObj);
        }
        SoundEngine.Event("HookShotEnd", gameObject);
        isSlashing = false;
        trackTransform = null;
        chain.enabled = false;
        if (mesh)
        {
            mesh.enabled = false;
        }
        // Calls the base StopAim directly, bypassing this class's override.
        base.StopAim();
    }

    public void Hit(Vector3 p, bool canHook = true, Damageable dmg = null)
    {
        // A second impact during a pull is ignored.
        if (pullingPlayer) {
            Debug.Log("Hook hit DUPLICATE");
            return;
        }
		Debug.Log("HOOK HIT: " + canHook + " recallTween " + recallTween + " DamageTarget: " + (dmg == null ? "NULL" : dmg.name));
        if (canHook)
        {
            pullingPlayer = true;
            pullTarget = p;
            pullTween = 0;
            anchorPos = p;

            


            SoundEngine.Event("HookShotGrab", gameObject);
            if(dmg){
                trackTransform = dmg.transform;
                hookTrackOffset = pullTarget - trackTransform.position;
                anchorPos = trackTransform.position;
                anchorPos.y = startPos.y - 0.25f;
            }

            // Flattening the target to the player's height keeps the pull horizontal.
            pullTarget.y = PlayerGlobal.instance.transform.position.y;

            var post = dmg ? dmg.GetComponent<HookshotPost>() : null;

            if (post != null) {
                // A HookshotPost on the target shifts where the player lands.
                pullTarget += post.offset;
            }

            

            startHookshotPos = PlayerGlobal.instance.transform.position;

            direction = (pullTarget - startHookshotPos).normalized;
            // Stops the target one unit short of the hit point along the pull direction.
            pullTarget -= direction;

            animator.speed = 1;

            if (RumbleShake.instance != null ) {
                RumbleShake.instance.Rumble(0.5f, 0.1f, RumbleShake.RumbleCurve.Linear);
            }
        }
        else
        {
            SoundEngine.Event("HookShotHit", gameObject);
            recallHook();
        }
    }


    protected override void useCharge()
    {
        //This doesn't use regular charge system
    }

    private void OnDestroy()
    {
        // Clears the animator bool that Release set.
        animator.SetBool("hookshot", false);
    }

    protected void updateChain(Vector3 p1, Vector3 p2)
    {
        if (chain)
        {
            var dir = p1 - p2;
            chain.SetPosition(0, p1);
            chain.SetPosition(1, p2);

            Debug.Log("Chain: " + p1 + " - " + p2);
            // The chain object is scaled by its length, and its texture is tiled by the same
            // amount, so the links repeat instead of stretching.
            chainObject.transform.localScale = new Vector3(dir.magnitude, 1, 1);

            for (int i = 0; i < chainMesh.Length; i++)
            {
                chainMesh[i].material.SetTextureScale("_MainTex", new Vector2(dir.magnitude, 1));
            }

        }
    }



    public override void CheckUpgrades()
    {
        InventoryItem invItem = Inventory.instance.GetItem("upgrade_hook");
        if (invItem && invItem.stackCount > 0)
        {
            // Only ever set true here; a missing or empty item leaves hasUpgrade as it was.
            hasUpgrade = true;
        }
    }
}
