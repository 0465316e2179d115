using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One attack of a weapon (light, heavy, roll or hookshot slash), started by its WeaponControl.
/// An attack runs for slashTime: the player animation and lunge last it, and every fixed step of the
/// slash the Damageables in reach along the heading the attack started with are found and each is
/// damaged once. While the shared input lock is on, a new attack is buffered and starts when the
/// lock ends.
/// </summary>
public class _Weapon : MonoBehaviour
{
    public enum WeaponType { Sword, Daggers, Hammer, Umbrella, Spear, Reloader, Hookshot }

    public WeaponType type;                 // animator "weapon_type"
    public Color color = Color.white;
    public float baseDamage = 1f;
    public float poiseDamage = 1f;
    public float slashPower = 5f;           // forward lunge speed of the attack
    public float slashRadius = 1f;
    public float slashTime = 0.3f;
    public string attackName = "Attack";    // player animation trigger and sound event
    public string debugId;
    public bool rollSlash;
    public bool mouseHeavySlash;            // set by the WeaponControl while the mouse charges it
    public GameObject swordSlash;           // slash effect, scaled with the upgrade
    public Light[] lightSource;

    protected float biggerScale = 1.4f;     // reach and slash scale once upgraded
    protected Animator animRoot;
    protected Animator animationControl;
    protected WeaponControl control;
    protected PlayerGlobal playerControl;
    protected InputLock inputLock;
    protected EnchantController weaponEnchant;

    protected Vector3 directionVector;      // the heading the attack started with: its lunge and slash keep it
    protected float slashTimer;
    protected float windup;                 // time left before the slash starts hitting

    private bool slashActive;
    private bool hitting;
    private bool buffered;
    private bool upgraded;
    private bool holstered;
    private List<Damageable> hitList = new List<Damageable>();

    public virtual void Initialise(WeaponControl wc)
    {
        control = wc;
        inputLock = wc.inputLock;
        playerControl = wc.GetComponent<PlayerGlobal>();
        animRoot = playerControl ? playerControl.animator : wc.GetComponentInChildren<Animator>();
        animationControl = swordSlash ? swordSlash.GetComponentInChildren<Animator>() : GetComponentInChildren<Animator>();
        if (animationControl == null)
        {
            animationControl = animRoot;
        }
        weaponEnchant = EnchantController.instance;
    }

    public virtual bool Attack(bool bypassInputLock = false, bool playSound = true)
    {
        if (holstered)
        {
            return false;
        }
        if (!bypassInputLock && inputLock.Locked())
        {
            buffered = true;
            return false;
        }
        buffered = false;
        updateDirectionVector();
        directionVector = control.transform.forward;
        animRoot.SetInteger("weapon_type", (int)type);
        animRoot.SetBool("slash", true);
        startPlayerAnimation();
        VisualSlash(playSound);
        setSlashActive();
        hitting = true;
        hitList.Clear();
        inputLock.Lock(slashTime);
        if (playerControl)
        {
            playerControl.SetVelocity(directionVector * getSlashPower());
        }
        return true;
    }

    public virtual void Charge()
    {
        // Without a charge, holding the attack just attacks.
        Attack();
    }

    public virtual void Cancel(bool forceCancel = false)
    {
        ClearBuffer();
        setNoCharge();
        if (slashActive)
        {
            finishSlash(forceCancel);
        }
    }

    public virtual void ClearBuffer()
    {
        buffered = false;
    }

    public virtual void ForceSlashInstant()
    {
        finishSlash(true);
    }

    public virtual void VisualSlash(bool playSound = true)
    {
        animationControl.SetBool("slash", true);
        if (swordSlash)
        {
            swordSlash.transform.localScale = Vector3.one * slashScale();
        }
        if (playSound && attackName != "")
        {
            SoundEngine.Event(attackName, gameObject);
        }
    }

    public virtual bool IsActive()
    {
        return slashActive;
    }

    public virtual bool IsCharging()
    {
        return false;
    }

    public virtual bool IsHoldingCharge()
    {
        return false;
    }

    public virtual void SetHolstered(bool value)
    {
        holstered = value;
    }

    public virtual void HeavyEnchantEffect(Vector3 p, float d, float r)
    {
        // Only weapons with a heavy enchant ability (the hammer swing) pass it on.
    }

    public void SetUpgraded()
    {
        upgraded = true;
    }

    public void SetHeavy(bool value)
    {
        if (animRoot)
        {
            animRoot.SetBool("heavy", value);
        }
    }

    public bool IsSlashActive()
    {
        return slashActive;
    }

    protected virtual void FixedUpdate()
    {
        if (control == null)
        {
            return;
        }
        if (!slashActive)
        {
            if (buffered && !inputLock.Locked())
            {
                Attack();
            }
            return;
        }
        if (windup > 0)
        {
            windup -= Time.fixedDeltaTime;
        }
        else if (hitting)
        {
            checkCollisions();
        }
        slashTimer -= Time.fixedDeltaTime;
        if (slashTimer <= 0)
        {
            finishSlash();
        }
    }

    protected virtual void startPlayerAnimation()
    {
        if (attackName != "")
        {
            animRoot.SetTrigger(attackName);
        }
    }

    protected virtual void finishSlash(bool forceFinish = false)
    {
        slashActive = false;
        hitting = false;
        windup = 0;
        animRoot.SetBool("slash", false);
        animationControl.SetBool("slash", false);
        if (playerControl)
        {
            playerControl.SetVelocity(Vector3.zero);
        }
        if (forceFinish)
        {
            buffered = false;
            inputLock.Lock(0);
        }
    }

    protected virtual void updateDirectionVector()
    {
        control.RotateToDirection();
    }

    protected virtual void checkCollisions()
    {
        float reach = slashRadius * slashScale();
        Vector3 p = control.transform.position + directionVector * reach;
        RaycastHit[] rHits = Physics.SphereCastAll(p, reach, directionVector, 0.1f, -1, QueryTriggerInteraction.Collide);
        for (int i = 0; i < rHits.Length; i++)
        {
            if (rHits[i].collider.gameObject != control.gameObject)
            {
                Damageable dmg = rHits[i].collider.gameObject.GetComponent<Damageable>();
                if (dmg && !dmg.IsInvul())
                {
                    hitSomething(p, dmg, rHits[i]);
                }
            }
        }
    }

    protected virtual void setNoCharge()
    {
        // Weapons that charge drop their charge here.
    }

    protected virtual float getSlashPower()
    {
        return slashPower;
    }

    protected virtual bool applyDamage(Damageable dmg, Vector3 impactPos)
    {
        float damageTotal = baseDamage * Inventory.GetMeleeDamageModifier();
        if (weaponEnchant)
        {
            damageTotal = weaponEnchant.DamageModifier(damageTotal);
        }
        return dmg.ReceiveDamage(damageTotal, poiseDamage, transform.position, impactPos, Damageable.DamageType.Standard);
    }

    protected virtual void impact(float power = 1f)
    {
        ScreenShake.ShakeXY(1f, 5f * power, 6);
    }

    protected void setSlashActive()
    {
        slashActive = true;
        slashTimer = slashTime;
    }

    /// <summary>
    /// Damages dmg once per slash.
    /// </summary>
    protected void hitSomething(Vector3 p, Damageable dmg, RaycastHit hit)
    {
        if (hitList.Contains(dmg))
        {
            return;
        }
        hitList.Add(dmg);
        if (applyDamage(dmg, p))
        {
            Debug.Log("WEAPON HIT: " + debugId + " -> " + dmg.name);
            WeaponAttackReferences refs = control.GetWeaponReferences();
            if (refs)
            {
                refs.DidDamageWithWeapon();
            }
        }
    }

    protected void addArrowCharge(int amount)
    {
        if (UIArrowEnergyBar.instance)
        {
            UIArrowEnergyBar.instance.AddCharge(amount);
        }
    }

    private float slashScale()
    {
        return upgraded ? biggerScale : 1f;
    }
}
