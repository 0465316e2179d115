using UnityEngine;

/// <summary>
/// The player's health. A hit makes the player invulnerable for a moment.
/// </summary>
public class DamageablePlayer : Damageable
{
    public float maxHealth = 5f;
    public float hitInvulTime = 1f;

    protected float health;

    void Awake()
    {
        health = maxHealth;
    }

    public override bool ReceiveDamage(float dmg, float poiseDmg, Vector3 originPos, Vector3 hitPos, Damageable.DamageType type = Damageable.DamageType.Standard, float hitForce = 1f)
    {
        if (health <= 0 || !base.ReceiveDamage(dmg, poiseDmg, originPos, hitPos, type, hitForce))
        {
            return false;
        }
        health = Mathf.Max(health - dmg, 0f);
        SetInvul(hitInvulTime);
        GamepadLightColorControl.GetHit();
        if (health <= 0)
        {
            Debug.Log("PLAYER DEAD");
        }
        return true;
    }

    public void AddHealth(float hp)
    {
        health = Mathf.Min(health + hp, maxHealth);
        GamepadLightColorControl.GetHealed();
    }

    public float GetHealth()
    {
        return health;
    }

    /// <summary>
    /// Invulnerable for at least the given time; a longer one already running is kept.
    /// </summary>
    public void SetInvul(float time)
    {
        invulTime = Mathf.Max(invulTime, time);
    }
}
