/*
 * Umbrella weapon that closes when an attack succeeds and reopens when the slash finishes or the
 * weapon is unholstered; the "open" and "close" triggers fire only on a real change of state.
 */
using UnityEngine;

public class Weapon_Umbrella : _Weapon
{
	/// <summary>
	/// Static, so every umbrella instance shares it, and Initialise resets it to true.
	/// </summary>
	public static bool open = true;

	private Animator anim;

	public override void Initialise(WeaponControl wc)
	{
		base.Initialise(wc);
		open = true;
		// SetUmbrellaOpen uses this Animator, so Initialise must run before any attack or holster
		// call.
		anim = GetComponentInChildren<Animator>();
	}

	public override bool Attack(bool bypassInputLock = false, bool playSound = true)
	{
		bool b = base.Attack(bypassInputLock,playSound);
		if (b)
		{
			SetUmbrellaOpen(false);
		}
		return b;
	}

    protected override void finishSlash(bool forceFinish = false)
    {
        base.finishSlash(forceFinish);
		//Set open here
		SetUmbrellaOpen(true);
    }

    private void SetUmbrellaOpen(bool op)
	{
		if (op)
		{
			if (!open)
			{
				anim.SetTrigger("open");
			}
		}
		else
		{
			if (open)
			{
				anim.SetTrigger("close");
			}
		}
		open = op;
	}

    public override void SetHolstered(bool value)
    {
        base.SetHolstered(value);
		Debug.Log("Set Umbrella open: " + (!value));
		// Holstering closes the umbrella and unholstering opens it.
		SetUmbrellaOpen(!value);
    }
}
