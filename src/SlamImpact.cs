/*
 * Deals area damage from a ground slam, once per Damageable found around the object, with the slam
 * centre as the hit source.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ground slam: AoeDamageCast damages every Damageable within radius except the player.
/// </summary>
public class SlamImpact : MonoBehaviour
{
    public float radius = 3f;

    public void AoeDamageCast(float damage, float poiseDamage)
    {
        // done keeps a Damageable with several colliders from being hit twice.
        List<Damageable> done = new List<Damageable>();
        // Mask -1 takes every layer, and trigger colliders count too.
        RaycastHit[] rHits = Physics.SphereCastAll(transform.position, radius, Vector3.up, 0.1f, -1, QueryTriggerInteraction.Collide);
        for (int i = 0; i < rHits.Length; i++)
        {
            Damageable dmg = rHits[i].collider.GetComponent<Damageable>();
            if (dmg && !(dmg is DamageablePlayer) && !done.Contains(dmg))
            {
                done.Add(dmg);
                dmg.ReceiveDamage(damage, poiseDamage, transform.position, dmg.transform.position);
            }
        }
        Debug.Log("SLAM: " + done.Count + " hit");
    }
}
