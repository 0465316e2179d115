using UnityEngine;

/// <summary>
/// Anything a weapon, a slam or an enemy attack can hit. The base takes every hit that comes while
/// it is not invulnerable and is knocked back by the hit's force when it has a Rigidbody.
/// </summary>
public class Damageable : MonoBehaviour
{
    public enum DamageType { Standard }

    public float knockback = 1f;            // velocity gained per unit of hit force

    protected Rigidbody knockbackBody;
    protected float invulTime;

    protected virtual void Start()
    {
        knockbackBody = GetComponent<Rigidbody>();
    }

    protected virtual void FixedUpdate()
    {
        if (invulTime > 0)
        {
            invulTime -= Time.fixedDeltaTime;
        }
    }

    /// <summary>
    /// Returns whether the damage was taken.
    /// </summary>
    public virtual bool ReceiveDamage(float dmg, float poiseDmg, Vector3 originPos, Vector3 hitPos, Damageable.DamageType type = DamageType.Standard, float hitForce = 1f)
    {
        if (IsInvul())
        {
            return false;
        }
        Debug.Log("DAMAGE: " + name + " takes " + dmg + " (" + type + ")");
        if (knockbackBody)
        {
            Vector3 dir = transform.position - originPos;
            dir.y = 0;
            knockbackBody.velocity += dir.normalized * hitForce * knockback;
        }
        return true;
    }

    public bool IsInvul()
    {
        return invulTime > 0;
    }
}
