/*
 * A charge weapon whose hits come from a short sphere cast at spearTip; each non-invulnerable
 * Damageable other than the wielder's own object is passed to hitSomething.
 */
using UnityEngine;

public class _ChargeWeaponThrust : _ChargeWeapon
{
	

	//Buffer touching the hitboxes
	public Transform spearTip;

	protected override void checkCollisions()
    {
		Vector3 p = spearTip.position;
		// Sweeps 0.1 units along -forward with a radius of slashRadius, across all layers, and
		// includes triggers.
		RaycastHit[] rHits = Physics.SphereCastAll(p, slashRadius, -transform.forward, 0.1f,-1, QueryTriggerInteraction.Collide);
		for (int i = 0; i < rHits.Length; i++)
		{
			if (rHits[i].collider.gameObject != control.gameObject)
			{
				Damageable dmg = rHits[i].collider.gameObject.GetComponent<Damageable>();
				if (dmg && !dmg.IsInvul())
				{
					hitSomething(p,dmg, rHits[i]);
				}
			}
		}
	}
}
