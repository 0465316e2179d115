using UnityEngine;

/// <summary>
/// The hook a Hookshot fires. Once its master is set it flies straight on; the first thing it
/// touches is reported to the master, which can grab Damageables and HookshotPosts (a trigger
/// without them is passed through). Recall stops it; the master then draws it back.
/// </summary>
public class HookshotArrow : MonoBehaviour
{
    public float speed = 30f;
    public float hitRadius = 0.3f;

    public Vector3 startPos;

    private Hookshot master;
    private bool flying;

    public void SetMaster(Hookshot master)
    {
        this.master = master;
        startPos = transform.position;
        flying = true;
    }

    public void Recall()
    {
        flying = false;
    }

    void FixedUpdate()
    {
        if (!flying)
        {
            return;
        }
        float step = speed * Time.fixedDeltaTime;
        RaycastHit[] rHits = Physics.SphereCastAll(transform.position, hitRadius, transform.forward, step, -1, QueryTriggerInteraction.Collide);
        RaycastHit nearest = new RaycastHit();
        for (int i = 0; i < rHits.Length; i++)
        {
            Collider c = rHits[i].collider;
            if (c.gameObject == gameObject || c.GetComponent<PlayerGlobal>() != null
                || (c.isTrigger && !c.GetComponent<Damageable>() && !c.GetComponent<HookshotPost>()))
            {
                continue;
            }
            if (nearest.collider == null || rHits[i].distance < nearest.distance)
            {
                nearest = rHits[i];
            }
        }
        if (nearest.collider == null)
        {
            transform.position += transform.forward * step;
            return;
        }
        // The hook stops where it touched and tells the master what it caught.
        transform.position += transform.forward * nearest.distance;
        flying = false;
        Damageable dmg = nearest.collider.GetComponent<Damageable>();
        master.Hit(transform.position, dmg || nearest.collider.GetComponent<HookshotPost>(), dmg);
    }
}
