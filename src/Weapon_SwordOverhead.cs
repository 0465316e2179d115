/*
 * Sword roll attack that keeps its own rollingActive flag, set when the player animation starts
 * and cleared when the slash finishes, and reports that flag from IsActive. A successful Attack
 * plays the charge sound and locks input for slashTime. Each collision check spawns particles and
 * tints their "GlowBits" renderer with the weapon color.
 */
using UnityEngine;

public class Weapon_SwordOverhead : Weapon_Sword
{
	
	public GameObject particles;

	//Added for rolling
	private bool rollingActive;

	void Start()
	{	
		attackName = "RollAttack";
	}

    protected override void startPlayerAnimation()
    {
		rollingActive = true;
		animRoot.SetFloat("roll_slash", 1);
		animRoot.SetBool("full_charge", false);
		ScreenShake.ShakeXY(2f, 4f, 6);
		if (RumbleShake.instance != null)
			RumbleShake.instance.Rumble(0.5f, 0.1f, RumbleShake.RumbleCurve.Linear);
	}
    protected override void finishSlash(bool forceFinish = false)
    {
        base.finishSlash(forceFinish);

		animRoot.SetFloat("roll_slash", 0);

		rollingActive = false;
    }

	public override bool IsActive()
	{
		return rollingActive;
	}

	public override bool Attack(bool bypassInputLock = false, bool playSound = true)
	{
		bool b = base.Attack(bypassInputLock,playSound);

		// Unlike the hammer variant, this is set after base.Attack but still regardless of its
		// result.
		animRoot.SetFloat("roll_slash", 1);
		//Only play this sound when we can buffer a rolling slash
		if(b)
		{
			Debug.Log("ROLLING SLASH TRIGGERED");
			SoundEngine.Event("RollAttackCharge",gameObject);
			// The lock lasts one slashTime, which stops another roll from being triggered
			// mid-swing.
			inputLock.Lock(slashTime);
		}
		return b;
	}
	public override void ClearBuffer()
	{
		base.ClearBuffer();
		animRoot.SetFloat("roll_slash", 0);
	}
	protected override void updateDirectionVector()
	{
	}
	
	protected override void checkCollisions()
	{
		base.checkCollisions();
		if(particles)
		{
			ParticleSystemRenderer[] particleRenderers = Instantiate(particles, transform.position,transform.rotation).GetComponentsInChildren<ParticleSystemRenderer>();
			for(int i = 0; i < particleRenderers.Length; i++)
			{
				// Only the first renderer named "GlowBits" is tinted; color*2 scales all four
				// channels, so (0.5,0.2,1,1) becomes (1,0.4,2,2).
				if(particleRenderers[i].name == "GlowBits")
				{
					particleRenderers[i].material.SetColor("_EmissionColor", color*2);
					break;
				}
			}
		}
	}
	
}
