using UnityEngine;

/// <summary>
/// The player's right hand: holds the equipped melee weapon (the prefab its InventoryItem names,
/// carrying WeaponAttackReferences and the weapon's attacks) and starts its attacks from the
/// buttons: a tap of Attack/MouseSlash is a light attack, holding AttackHeavy/MouseSlashHeavy
/// charges the heavy attack, which is released when let go; a tap while Dodge/MouseDodge is held
/// (the roll) is the roll attack, if the weapon has one.
/// </summary>
public class WeaponControl : MonoBehaviour
{
    public Transform mainBone;              // hand bones the weapon models follow
    public Transform offhandBone;

    public InputLock inputLock = new InputLock();

    private InventoryItem currentItem;
    private WeaponAttackReferences weapon;

    public void SetWeapon(PlayerEquipment.PlayerEquipSlot slot, InventoryItem item)
    {
        Debug.Log("WeaponControl SetWeapon " + slot + ": " + item.id);
        if (weapon)
        {
            Destroy(weapon.gameObject);
        }
        weapon = null;
        currentItem = item;
        if (item.prefab)
        {
            GameObject g = Instantiate(item.prefab, transform);
            weapon = g.GetComponentInChildren<WeaponAttackReferences>();
            _Weapon[] attacks = g.GetComponentsInChildren<_Weapon>();
            for (int i = 0; i < attacks.Length; i++)
            {
                attacks[i].Initialise(this);
            }
        }
    }

    public InventoryItem GetCurrentWeaponitem()
    {
        return currentItem;
    }

    public WeaponAttackReferences GetWeaponReferences()
    {
        return weapon;
    }

    void FixedUpdate()
    {
        if (!weapon || (PlayerGlobal.instance && PlayerGlobal.instance.IsAnyInputPaused()))
        {
            return;
        }
        bool mouseHeavy = Buttons.Held("MouseSlashHeavy");
        if (weapon.heavyAttack && (Buttons.Held("AttackHeavy") || mouseHeavy))
        {
            if (mouseHeavy && !weapon.heavyAttack.IsHoldingCharge())
            {
                rotateToMouse();
            }
            weapon.heavyAttack.mouseHeavySlash = mouseHeavy;
            weapon.heavyAttack.Charge();
        }
        else if (weapon.lightAttack && (Buttons.Tapped("Attack") || Buttons.Tapped("MouseSlash")))
        {
            if (Buttons.Tapped("MouseSlash"))
            {
                rotateToMouse();
            }
            bool roll = weapon.rollAttack && (Buttons.Held("Dodge") || Buttons.Held("MouseDodge"));
            (roll ? weapon.rollAttack : weapon.lightAttack).Attack();
        }
    }

    void LateUpdate()
    {
        if (weapon && mainBone)
        {
            weapon.UpdateVisuals(mainBone, offhandBone ? offhandBone : mainBone);
        }
    }

    /// <summary>
    /// Turns the player to the move input, if there is any.
    /// </summary>
    public void RotateToDirection()
    {
        faceDirection(Buttons.LocalAxis3());
    }

    private void rotateToMouse()
    {
        if (PlayerGlobal.GetCamera() || MouseCursor.instance)
        {
            faceDirection(Buttons.GetMouseAxisFromPoint(transform.position));
        }
    }

    private void faceDirection(Vector3 d)
    {
        d.y = 0;
        if (d.magnitude > 0.1f)
        {
            transform.LookAt(transform.position + d);
        }
    }

    public void DashSlash()
    {
        if (weapon && weapon.hookshotAttack)
        {
            weapon.hookshotAttack.ForceSlashInstant();
        }
    }

    public bool IsDoingHeavyAttack()
    {
        return weapon && weapon.heavyAttack && weapon.heavyAttack.IsActive();
    }

    public bool IsDoingRollingAttack()
    {
        return weapon && weapon.rollAttack && weapon.rollAttack.IsActive();
    }

    public void HeavyEnchantEffect(Vector3 p, float d, float r)
    {
        if (!weapon)
        {
            return;
        }
        _Weapon[] attacks = { weapon.lightAttack, weapon.heavyAttack, weapon.rollAttack };
        for (int i = 0; i < attacks.Length; i++)
        {
            if (attacks[i])
            {
                attacks[i].HeavyEnchantEffect(p, d, r);
            }
        }
    }
}
