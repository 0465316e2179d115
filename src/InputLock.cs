using UnityEngine;

/// <summary>
/// The attack input lock a WeaponControl shares with its weapons: while it is locked a new attack
/// waits in the weapon's buffer instead of starting.
/// </summary>
public class InputLock
{
    private float lockedUntil;

    public void Lock(float time)
    {
        lockedUntil = Time.time + time;
    }

    public bool Locked()
    {
        return Time.time < lockedUntil;
    }
}
