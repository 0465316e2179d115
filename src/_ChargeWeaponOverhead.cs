/*
 * Overhead slam variant that defers impact to LateUpdate through a flag. There it shakes the
 * screen in proportion to the power, rumbles, spawns the slam prefab at the impact point, casts
 * its area damage and triggers the player's heavy enchant effect.
 */
using UnityEngine;

public class _ChargeWeaponOverhead : _ChargeWeapon
{

	public GameObject slamImpactPrefab;
	public Transform slamImpactPoint;

	private SlamImpact slam;

	//Feels like we need to buffer the impact in fixed update so we dont get super high physics impacts
	private bool bufferedImpact;
	private float bufferedImpactPower;

	protected override void startPlayerAnimation()
    {
		base.startPlayerAnimation();
		// This runs after the base animation so that "full_charge" ends up true.
		animRoot.SetBool("full_charge", true);
	}

    /// <summary>
    /// Only records the request; several calls before LateUpdate keep the last power.
    /// </summary>
    protected override void impact(float power = 1.0F)
	{
		bufferedImpact = true;
		bufferedImpactPower = power;
	}
    
	private void LateUpdate()
    {
		if(bufferedImpact)
        {
			bufferedImpact = false;
			// A full-charge power of 2 gives a shake strength of 40.
			ScreenShake.ShakeXY(2f, 20f * bufferedImpactPower, 10);
			if (RumbleShake.instance != null)
				RumbleShake.instance.Rumble(0.5f, 0.1f, RumbleShake.RumbleCurve.Linear);
			//Create slam impact here
			if(slamImpactPrefab && slamImpactPoint)
            {
				// A fixed -90° rotation on X is used, ignoring the impact point's own rotation.
				GameObject g = Instantiate(slamImpactPrefab, slamImpactPoint.position,Quaternion.Euler(-90,0,0));
				slam = g.GetComponent<SlamImpact>();
				// Uses baseDamage directly, so the slam area damage does not scale with charge.
				slam.AoeDamageCast(baseDamage,poiseDamage);
				PlayerGlobal.instance.HeavyEnchantEffect(slamImpactPoint.position, 1f, 12f);
				Debug.Log("Hammer impact slam");
			}
        }
    }

    public override void ForceSlashInstant()
    {
        base.ForceSlashInstant();
		// Swaps the normal "slash" flag for "forceattack" and resets the slash effect's scale to
		// 1.
		animationControl.SetBool("slash",false);
		animationControl.SetBool("forceattack",true);
		if(swordSlash)
			swordSlash.transform.localScale = new Vector3(1,1,1);
    }

}
