using UnityEngine;

/// <summary>
/// The hook a Hookshot fires. Once its master is set it flies straight on; the first thing it
/// touches is reported to the master, which can grab Damageables and HookshotPosts. Recall stops
/// it; the master then draws it back.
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
        transform.position += transform.forward * step;
        for (int i = 0; i < rHits.Length; i++)
        {
            Collider c = rHits[i].collider;
            if (c.gameObject == gameObject || c.GetComponent<PlayerGlobal>() != null)
            {
                continue;
            }
            Damageable dmg = c.GetComponent<Damageable>();
            HookshotPost post = c.GetComponent<HookshotPost>();
            if (c.isTrigger && !dmg && !post)
            {
                continue;
            }
            flying = false;
            master.Hit(transform.position, dmg || post, dmg);
            return;
        }
    }
}
