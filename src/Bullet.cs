/*
 * Does nothing until Shoot sets its direction, power and life. After that, each fixed step moves
 * it at speed times power: by Rigidbody velocity when the body is not kinematic, or by moving the
 * transform otherwise. It also counts life down and destroys the bullet at zero. The first
 * Player-tagged collider it enters takes damage through its Damageable, and then the bullet is
 * destroyed.
 */
using UnityEngine;

/// <summary>
/// A shot that flies along its direction once shot, hurts the player it touches and is gone after its life time.
/// </summary>
public class Bullet : MonoBehaviour
{
    public float speed = 20f;
    public float damage = 1f;
    public float lifeTime = 5f;

    protected Rigidbody body;
    protected Vector3 direction;
    protected float power;
    protected bool shot;

    private float life;

    protected virtual void Start()
    {
        body = GetComponent<Rigidbody>();
    }

    public virtual void Shoot(Vector3 dir, float power = 1f)
    {
        direction = dir.normalized;
        this.power = power;
        shot = true;
        life = lifeTime;
        transform.forward = direction;
    }

    protected virtual void FixedUpdate()
    {
        if (!shot)
        {
            return;
        }

        if (body != null && !body.isKinematic)
        {
            body.velocity = direction * speed * power;
        }
        else
        {
            transform.position += direction * speed * power * Time.fixedDeltaTime;
        }

        life -= Time.fixedDeltaTime;

        if (life <= 0)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (shot && other.CompareTag("Player"))
        {
            Damageable d = other.GetComponent<Damageable>();

            if (d)
            {
                // The origin sits one unit behind the bullet along its flight, and power is passed
                // as the hit force.
                d.ReceiveDamage(damage, damage, transform.position - direction, transform.position, Damageable.DamageType.Standard, power);
            }
            Destroy(gameObject);
        }
    }
}
