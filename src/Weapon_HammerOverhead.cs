/*
 * Hammer roll attack that raises the animator's "roll_slash" float when an attack starts and
 * returns it to 0 when the slash finishes or the buffer clears, with stronger screen shake than
 * the sword variant and particles on each collision check.
 */
using UnityEngine;

public class Weapon_HammerOverhead : Weapon_Sword
{
	
	public GameObject particles;

	void Start()
	{	
		attackName = "RollAttack";
	}

	void OnDestroy()
    {
		// Clearing here resets "roll_slash" so the animator is not left in the rolling pose.
		ClearBuffer();
    }

    protected override void startPlayerAnimation()
    {
		animRoot.SetFloat("roll_slash", 1);
		animRoot.SetBool("full_charge", false);
		ScreenShake.ShakeXY(4f, 12f, 8);
		if (RumbleShake.instance != null)
			RumbleShake.instance.Rumble(0.5f, 0.1f, RumbleShake.RumbleCurve.Linear);
	}
    protected override void finishSlash(bool forceFinish = false)
    {
        base.finishSlash(forceFinish);

		animRoot.SetFloat("roll_slash", 0);
    }
    
	public override bool Attack(bool bypassInputLock = false, bool playSound = true)
	{
		// This is set before base.Attack, so it is raised even when the attack fails.
		animRoot.SetFloat("roll_slash", 1);
		bool b = base.Attack(bypassInputLock,playSound);
		if(b)
		{
			Debug.Log("ROLLING SLASH TRIGGERED");
			SoundEngine.Event("RollAttackCharge",gameObject);
		}

		return b;
	}
	public override void ClearBuffer()
	{
		base.ClearBuffer();
		animRoot.SetFloat("roll_slash", 0);
	}
	/// <summary>
	/// Left empty so the base class never changes the attack direction during the roll.
	/// </summary>
	protected override void updateDirectionVector()
	{
	}
	
	protected override void checkCollisions()
	{
		base.checkCollisions();
		if(particles)
		{
			// Particles spawn on every collision check, whether or not anything was hit.
			Instantiate(particles, transform.position,transform.rotation);
		}
	}
	
}
