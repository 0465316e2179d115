using UnityEngine;

/// <summary>
/// The player's left hand: holds the equipped arrow power (the prefab its InventoryItem names) and
/// aims it while Shoot/MouseShoot is held, releasing it when let go.
/// </summary>
public class WeaponOffhandControl : MonoBehaviour
{
    public Transform hand;                  // where the arrow power is put; this object if unset

    private InventoryItem currentItem;
    private _ArrowPower power;

    public void SetWeapon(InventoryItem item)
    {
        if (power)
        {
            Destroy(power.gameObject);
        }
        power = null;
        currentItem = item;
        if (item.prefab)
        {
            GameObject g = Instantiate(item.prefab, hand ? hand : transform);
            power = g.GetComponentInChildren<_ArrowPower>();
            if (power && Inventory.instance)
            {
                power.CheckUpgrades();
            }
        }
    }

    public InventoryItem GetCurrentWeaponitem()
    {
        return currentItem;
    }

    public Color GetCurrentWeaponColor()
    {
        return power ? power.color : Color.white;
    }

    void FixedUpdate()
    {
        if (!power || (PlayerGlobal.instance && PlayerGlobal.instance.IsAnyInputPaused()))
        {
            return;
        }
        bool mouse = Buttons.Held("MouseShoot");
        if (Buttons.Held("Shoot") || mouse)
        {
            if (power.CanAim() && !power.IsPullingPlayer())
            {
                power.Aim(aimDirection(mouse));
            }
            else
            {
                power.HeldNotAiming();
            }
        }
        else
        {
            power.NotHoldingAim();
            if (power.IsAiming())
            {
                power.Release(Vector3.zero);
                // Too little charge to shoot: the aim is dropped.
                if (power.IsAiming())
                {
                    power.StopAim();
                }
            }
        }
    }

    private Vector3 aimDirection(bool mouse)
    {
        Vector3 d = Vector3.zero;
        if (mouse && (PlayerGlobal.GetCamera() || MouseCursor.instance))
        {
            d = Buttons.GetMouseAxisFromPoint(transform.position);
        }
        else
        {
            d = Buttons.LocalRightAxis3();
            if (d.magnitude < 0.1f)
            {
                d = Buttons.LocalAxis3();
            }
        }
        d.y = 0;
        return d.magnitude > 0.1f ? d.normalized : transform.forward;
    }
}
