/*
 * Fall puts the icicle at from and moves it straight to the target at fallSpeed units per second
 * each frame. MoveTowards lands exactly on the target, so the equality check ends the fall. On
 * shattering, a sphere cast of radius around the target deals 1 damage to each Player-tagged
 * collider with a Damageable. It then spawns the optional shatter prefab there and destroys the
 * icicle.
 */
using UnityEngine;

/// <summary>
/// An icicle that falls from one point to another, then shatters, hurting the player close by.
/// </summary>
public class Icicle : MonoBehaviour
{
    public float fallSpeed = 100f;
    public float radius = 2f;
    public GameObject shatterPrefab;

    private bool falling;
    private Vector3 target;

    public void Fall(Vector3 from, Vector3 to)
    {
        transform.position = from;
        target = to;
        falling = true;
    }

    void Update()
    {
        if (falling)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, fallSpeed * Time.deltaTime);

            if (transform.position == target)
            {
                shatter();
            }
        }
    }

    void shatter()
    {
        falling = false;

        RaycastHit[] hits = Physics.SphereCastAll(target, radius, Vector3.up, 0.1f);

        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.gameObject.CompareTag("Player"))
            {
                Damageable d = hits[i].collider.gameObject.GetComponent<Damageable>();

                if (d)
                {
                    // The origin one unit above the target leaves a horizontal knockback pointing
                    // away from the impact point.
                    d.ReceiveDamage(1, 1, target + Vector3.up, target, Damageable.DamageType.Standard, 1);
                }
            }
        }

        if (shatterPrefab)
        {
            Instantiate(shatterPrefab, target, Quaternion.identity);
        }
        Destroy(gameObject);
    }
}
