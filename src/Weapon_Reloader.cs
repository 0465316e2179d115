/*
 * An attack that only swings while the arrow energy bar exists and is below maximum; each
 * successful swing adds one arrow charge and clears the animator "slash" flag two fixed steps
 * later.
 */
using UnityEngine;


public class Weapon_Reloader : _Weapon
{
	
	private int disabletimer;
	
	public override bool Attack(bool bypassInputLock = false, bool playSound = true)
	{
		// Short-circuiting means base.Attack is never called when the bar is missing or full, so
		// no swing happens.
		if(UIArrowEnergyBar.instance && !UIArrowEnergyBar.instance.HasMaxCharge() && base.Attack(bypassInputLock, playSound))
		{
			addArrowCharge(1);
			disabletimer = 2;
			return true;
		}
		return false;
	}

    protected override void finishSlash(bool forceFinish = false)
    {
        base.finishSlash(forceFinish);
    }

    protected override void FixedUpdate()
	{
		base.FixedUpdate();

		// The timer only counts while "slash" is true: 2, then 1, then 0, at which point the flag
		// is cleared.
		if(animRoot && animRoot.GetBool("slash") && disabletimer > 0)
		{
			disabletimer--;
			if(disabletimer <= 0)
			{
				animRoot.SetBool("slash",false);
			}
		}
	}

	public override void Initialise(WeaponControl wc)
	{
		base.Initialise(wc);
	}

	void OnDestroy()
    {
    }
    
}
