/*
 * A hit counts only while the character is alive and the base Damageable accepts it. The first hit
 * that takes health to zero or below clamps it to 0, marks the character dead and sends "OnDeath"
 * once, so every later hit returns false.
 */
using UnityEngine;

/// <summary>
/// A Damageable with health. At 0 it sends "OnDeath" to its GameObject, once.
/// </summary>
public class DamageableCharacter : Damageable
{
    public float maxHealth = 10f;

    protected float health;
    private bool dead;

    protected override void Start()
    {
        base.Start();
        health = maxHealth;
    }

    public override bool ReceiveDamage(float dmg, float poiseDmg, Vector3 originPos, Vector3 hitPos, Damageable.DamageType type = Damageable.DamageType.Standard, float hitForce = 1f)
    {
        if (dead || !base.ReceiveDamage(dmg, poiseDmg, originPos, hitPos, type, hitForce))
        {
            return false;
        }
        health -= dmg;
        if (health <= 0)
        {
            health = 0;
            dead = true;
            Debug.Log("DEATH: " + name);
            gameObject.SendMessage("OnDeath");
        }
        return true;
    }

    protected void SetHealth(float hp)
    {
        health = hp;
    }

    public float GetCurrentHealthPercent()
    {
        // A maxHealth of zero gives 0 instead of dividing by zero.
        return maxHealth > 0 ? health / maxHealth : 0f;
    }
}
