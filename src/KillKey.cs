using UnityEngine;

/// <summary>
/// A key that unlocks once all its enemies are dead (destroyed, or out of health).
/// </summary>
public class KillKey : BaseKey
{
    public AI_Brain[] enemies = new AI_Brain[0];

    void FixedUpdate()
    {
        if (IsLocked() && allDead())
        {
            Unlock();
        }
    }

    bool allDead()
    {
        for (int i = 0; i < enemies.Length; i++)
        {
            if (enemies[i] != null)
            {
                DamageableCharacter d = enemies[i].GetComponent<DamageableCharacter>();

                if (d == null || d.GetCurrentHealthPercent() > 0)
                {
                    return false;
                }
            }
        }
        return true;
    }
}
