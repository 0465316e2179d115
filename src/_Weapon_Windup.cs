using UnityEngine;

/// <summary>
/// An attack with a windup: the slash starts hitting only windupTime after the attack begins.
/// </summary>
public class _Weapon_Windup : _Weapon
{
    public float windupTime = 0.15f;

    public override bool Attack(bool bypassInputLock = false, bool playSound = true)
    {
        bool b = base.Attack(bypassInputLock, playSound);
        if (b)
        {
            windup = windupTime;
            slashTimer += windupTime;
            inputLock.Lock(slashTime + windupTime);
        }
        return b;
    }
}
